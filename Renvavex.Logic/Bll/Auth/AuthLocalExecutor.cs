/*
 * Issues and checks HS256 JSON Web Tokens for local console accounts, and registers this site with
 * an app's cloud. Login verifies the password through SysUserLogOnLogic, builds a header and a
 * payload holding sub, app and exp, and signs them with that user's SecretKey. ValidateJWT
 * reverses these steps: it finds the log-on row from sub and recomputes the signature with the
 * same key. Sign and Base64Url are shared by both methods, so the two must keep the same encoding.
 * BindCloudServer stands apart: it forwards the stored cloud credentials to the app's bindServer
 * endpoint.
 */
using Newtonsoft.Json.Linq;
using Renvavex.Bll.App;
using Renvavex.Generic.Model;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.Sys;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Renvavex.Bll.Auth
{
    /// <summary>
    /// 本地 App 认证: 计费机 (Console) 帐号登入发 JWT (HS256, 以帐号的 SecretKey 签名), 验证 JWT, 向 App 云端绑定本站
    /// </summary>
    public class AuthLocalExecutor
    {
        /// <summary>
        /// 令牌有效时数
        /// </summary>
        private const int TokenHours = 24;

        /// <summary>
        /// 以计费机帐号密码登入, 成功发给该 App 的令牌
        /// </summary>
        public bool Login(AuthLocalLoginRequest request, out JWTInfo jwtResult, out string message)
        {
            // The defaults are the failure result, and this one message covers every case in which
            // CheckPassword returns null.
            jwtResult = null;
            message = "帳號或密碼錯誤";
            var user = new SysUserLogic().GetByUserName(request.Username);
            var logOn = new SysUserLogOnLogic().CheckPassword(user, request.Password);
            if (logOn == null)
            {
                return false;
            }
            // Local time plus 24 hours. DateTimeOffset turns it into Unix seconds for exp, which
            // ValidateJWT compares with the current time.
            var expires = DateTime.Now.AddHours(TokenHours);
            // Builds header.payload, each part being UTF-8 JSON in unpadded base64url. The
            // signature is computed over exactly this text, so any change here must match
            // ValidateJWT.
            var body = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "."
                + Base64Url(Encoding.UTF8.GetBytes(JsonModel.Serialize(new { sub = user.Id, app = (int)request.AppType, exp = new DateTimeOffset(expires).ToUnixTimeSeconds() })));
            jwtResult = new JWTInfo { access_token = body + "." + Sign(body, logOn.SecretKey), expires = expires };
            message = "";
            return true;
        }

        /// <summary>
        /// 验证令牌: 签名、所属 App、有效期
        /// </summary>
        public AuthLocalValidateResponse ValidateJWT(AuthLocalValidateRequest request, string token)
        {
            // Any failure below, including an exception, leaves this message in place, so the
            // response is failed.
            var message = "token 無效";
            try
            {
                var parts = token.Split('.');
                // Turns base64url back into standard base64 and pads it to a multiple of four. For
                // example, a 10-character segment becomes 12 characters with two '=' added.
                var payload = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace('-', '+').Replace('_', '/').PadRight((parts[1].Length + 3) / 4 * 4, '='))));
                var logOn = new SysUserLogOnLogic().GetByAccount((string)payload["sub"]);
                // The app and expiry checks run only after the signature matches.
                if (parts.Length == 3 && logOn != null && Sign(parts[0] + "." + parts[1], logOn.SecretKey) == parts[2])
                {
                    // A wrong app is reported before expiry is checked. An empty message marks a
                    // valid token.
                    message = (int)payload["app"] != (int)request.AppType ? $"token 不屬於 {request.AppType}"
                        : DateTimeOffset.FromUnixTimeSeconds((long)payload["exp"]) < DateTimeOffset.Now ? "token 已過期" : "";
                }
            }
            catch (Exception)
            {
            }
            // Success holds exactly when the message ended up empty.
            return new AuthLocalValidateResponse { status = message == "" ? "success" : "failed", message = message == "" ? "token 有效" : message };
        }

        /// <summary>
        /// 以 App 云平台帐号 (p_appcloudserverconfig) 向该 App 云端注册本站 (POST api/auth/bindServer)
        /// </summary>
        public AuthCloudBindServerResponse BindCloudServer(AuthLocalBindCloudRequest request)
        {
            var config = new AppCloudServerConfigLogic().GetByAppType(request.appType);
            if (config == null)
            {
                // Code 201 is returned when no cloud account row exists for that app type.
                return new AuthCloudBindServerResponse { status = "failed", code = 201, message = $"{request.appType} 尚未設定雲平台帳號" };
            }
            var bind = new AuthCloudBindServerRequest { appType = request.appType, cloudUsername = config.CloudUsername, cloudPassword = config.CloudPassword, siteID = config.SiteID };
            // There is no try block here, so network or deserialization errors propagate to the
            // caller.
            return JsonModel.Deserialize<AuthCloudBindServerResponse>(RequestPost.PostDataToUrl(JsonModel.Serialize(bind), new AppGeneral().GetCloudAPIHost(request.appType) + "/api/auth/bindServer", 10000));
        }

        private static string Sign(string body, string key)
        {
            // The key is the UTF-8 bytes of the user's SecretKey.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
            {
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(body)));
            }
        }

        private static string Base64Url(byte[] bytes)
        {
            // Unpadded base64url, with '+' replaced by '-' and '/' by '_', as JWT segments use.
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
