/*
 * Local endpoints for login, token validation and cloud binding that hand each request to
 * AuthLocalExecutor and reshape its result into JSON. Login receives a token and expiry from the
 * executor through out parameters. ValidateToken takes the token from the Authorization header and
 * passes it with the request body to the executor. BindCloudServer forwards its request and treats
 * only code 200 as success. Each action catches exceptions and returns a failed status in the body
 * instead of an HTTP error.
 */
using Renvavex.Bll.Auth;
using Renvavex.CMS;
using Renvavex.Generic.Model;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Utility;
using System;
using System.Linq;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// 本地端 認證 控制器
    /// </summary>
    public class AuthController : ApiController
    {
        #region -- private fields --

        JWT _jwt;
        AuthLocalExecutor _authLocalExecutor;

        #endregion

        #region -- ctor --

        public AuthController()
        {
            this._jwt = new JWT();
            this._authLocalExecutor = new AuthLocalExecutor();
        }

        #endregion

        #region -- action methods --

        /// <summary>
        /// 本地端登入
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object Login([FromBody] AuthLocalLoginRequest request)
        {
            AuthLocalLoginResponse response = new AuthLocalLoginResponse();
            string message = "";
            JWTInfo jwtResult;

            try
            {
                // On failure the executor's message is returned to the caller together with code
                // 202, which keeps a rejected login distinct from the 500 used for exceptions.
                bool loginResult = _authLocalExecutor.Login(request, out jwtResult, out message);
                if (loginResult)
                {
                    response.message = "success";
                    response.status = "success";
                    // The expiry is formatted as a 24-hour timestamp with no time zone.
                    response.expires = jwtResult.expires.ToString("yyyy-MM-dd HH:mm:ss");
                    response.access_token = jwtResult.access_token;
                    response.code = 200;
                }
                else
                {
                    response.message = message;
                    response.status = "failed";
                    response.code = 202;
                }

                return ApiResponseHelper.ToJson(response);
            }
            catch (Exception ex)
            {
                response.status = "failed";
                response.message = "未知錯誤";
                // Expires is cleared so a partly filled response from a failed login is not
                // returned.
                response.expires = "";
                response.code = 500;
                CMSLogger.CreateCMSDebugLog("Auth/Login Error " + ex.ToString());
                return ApiResponseHelper.ToJson(response);
            }
        }

        /// <summary>
        /// 本地端驗證 token
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object ValidateToken([FromBody]AuthLocalValidateRequest request)
        {
            string actionString = "/api/Auth/ValidateToken";   //接口HttpPost方法

            try
            {
                var headers = Request.Headers;
                string usetoken = "";
                // The header is accepted under either spelling. Its value is expected to be a
                // scheme and a token separated by a single space.
                if (headers.Contains("Authorization") || headers.Contains("authorization"))
                {
                    if (headers.Contains("Authorization"))
                    {
                        usetoken = headers.GetValues("Authorization").First();
                    }
                    else
                    {
                        usetoken = headers.GetValues("authorization").First();
                    }
                    // For "Bearer abc" the token is "abc"; a value with no space throws, which is
                    // caught below and answered as failed.
                    usetoken = usetoken.Split(' ')[1];
                    CMSLogger.CreateCMSDebugLog(actionString + " => token received");
                }
                else
                {
                    var result = new
                    {
                        status = "failed",
                        message = "",
                        detail = "沒有 token"
                    };

                    return ApiResponseHelper.ToJson(result);
                }

                CMSLogger.CreateCMSDebugLog("ValidateJWT token");
                // The executor decides the status, and its message is returned as detail, while
                // message stays empty.
                AuthLocalValidateResponse response = _authLocalExecutor.ValidateJWT(request, usetoken);

                var result2 = new
                {
                    status = response.status,
                    message = "",
                    detail = response.message
                };

                return ApiResponseHelper.ToJson(result2);
            }
            catch(Exception)
            {
                // Any exception, including a malformed header, returns this same fixed detail text
                // whatever the actual cause.
                var result = new
                {
                    status = "failed",
                    message = "",
                    detail = "找不到車牌 進場紀錄"
                };

                return ApiResponseHelper.ToJson(result);
            }
        }

        /// <summary>
        /// 本地端通知雲端綁定服務
        /// </summary>
        /// <param name="requestIn"></param>
        /// <returns></returns>
        [HttpPost]
        public object BindCloudServer([FromBody]AuthLocalBindCloudRequest requestIn)
        {
            try
            {
                // A null request body makes this line throw, which is answered with the generic
                // failure below.
                CMSLogger.CreateCMSDebugLog(string.Format("BindCLoudServer Out {0}", requestIn.appType));
                var response = _authLocalExecutor.BindCloudServer(requestIn);
                CMSLogger.CreateCMSDebugLog("BindCLoudServer Out ---2");

                // Both branches pass the executor's message as detail; only the status word
                // depends on the code being 200.
                if (response.code == 200)
                {
                    var result = new
                    {
                        status = "success",
                        message = "",
                        detail = response.message
                    };

                    return ApiResponseHelper.ToJson(result);
                }
                else
                {
                    var result = new
                    {
                        status = "failed",
                        message = "",
                        detail = response.message
                    };

                    return ApiResponseHelper.ToJson(result);
                }
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog("/api/Auth/BindCloudServer error " + ex.ToString());

                var result = new
                {
                    status = "failed",
                    message = "",
                    detail = "未知錯誤"
                };

                return ApiResponseHelper.ToJson(result);
            }
        }
        #endregion
    }
}
