/*
 * Sends a fixed car-entrance test message through NotifyExecutor to every subscriber, whatever the
 * request body holds. It replies with status success, or with status failed if sending throws. The
 * exception itself is discarded and msg is always empty.
 */
using Renvavex.Bll.Notify;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Model.Notify;
using Renvavex.Utility.ResponseModels;
using System;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class NotifyController : ApiController
    {
        [HttpPost]
        public Object NotifyAll([FromBody]NotifyAllRequest request)
        {
            try
            {
                NotifyExecutor.NotifyAll(NotifyEventType.CarEntrance, "測試 entrance", "測試 entrance content");
                return ApiResponseHelper.ToJson(new 
                {
                    status = "success",
                    msg = ""
                });
            }
            catch (Exception e)
            {
                return ApiResponseHelper.ToJson(new
                {
                    status = "failed",
                    msg = ""
                });
            }
        }

    }
}
