/*
 * Base controller whose helpers return an action outcome as JSON text with state "success" or
 * "error", a message and optional data.
 */
using Renvavex.Utility.Format;
using System.Web.Mvc;

namespace Renvavex.WebUI.Controllers
{
    /// <summary>
    /// 控制器基类: 操作结果以 JSON {state, message, data} 返回
    /// </summary>
    public class BaseController : Controller
    {
        public BaseController()
        {
        }

        protected virtual ActionResult Success(string message, object data = null)
        {
            // Written as raw content text through JsonHelper rather than as a JsonResult.
            return Content(JsonHelper.ToJson(new { state = "success", message, data }));
        }

        protected virtual ActionResult Error(string message, object data = null)
        {
            return Content(JsonHelper.ToJson(new { state = "error", message, data }));
        }
    }
}
