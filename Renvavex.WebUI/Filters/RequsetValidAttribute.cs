/*
 * Web API filter that rejects a call unless its signature matches one computed from the request
 * parameters and the controller's key. The signature input is built in this order: non-empty
 * Parame properties as a sorted k=v string, Base64 of that, then "&key=" plus the key, then a
 * 32-character MD5.
 */
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Security;
using Renvavex.WebUI.Areas.LocalInterface.Controllers;
using System;
using System.Linq;
using System.Net;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Renvavex.WebUI.Filters
{
    /// <summary>
    /// 云端调用的签名校验: 请求 {RequestTime, Sing, Version, Parame} 的 Sing 须等于
    /// MD5(Base64(Parame 的非空属性按名排序 k=v&amp;k=v) + "&amp;key=" + 密钥) (32 位小写, 与本系统调用云端的签名相同), 否则拒绝 (401)
    /// </summary>
    public class RequsetValidAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // Takes the first bound action argument as the request object, so the signed model
            // must be the first parameter.
            var request = actionContext.ActionArguments.Values.FirstOrDefault();
            // Properties are read by reflection, so any request type with Parame and Sing
            // properties works.
            var parame = request?.GetType().GetProperty("Parame")?.GetValue(request);
            var sing = request?.GetType().GetProperty("Sing")?.GetValue(request) as string;
            // A controller that is not a CloudInterfaceController has no key, and every call to it
            // is refused.
            var key = (actionContext.ControllerContext.Controller as CloudInterfaceController)?.Key;
            // The hex comparison ignores case, so an upper-case signature is also accepted.
            if (parame == null || key == null
                || !string.Equals(sing, Encrypt.MD5(Encrypt.Base64Encode(JsonModel.OrderByStr(JsonModel.ToMap(parame))) + "&key=" + key, 32), StringComparison.OrdinalIgnoreCase))
            {
                actionContext.Response = ApiResponseHelper.ToJson(new { Code = 401, Message = "簽名驗證失敗" });
                // Setting Response stops the action from running and returns this 401 body.
                actionContext.Response.StatusCode = HttpStatusCode.Unauthorized;
            }
        }
    }
}
