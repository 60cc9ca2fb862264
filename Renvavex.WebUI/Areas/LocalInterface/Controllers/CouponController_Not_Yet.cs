/*
 * Exposes two coupon-printing POST actions that accept a RequestPrintCouponRequest body. Each
 * fills a local RequestPrintCouponResponse with 200 or 500, but the value actually returned is
 * always a JSON object with code 500 and status "faile".
 */
using System;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using System.Net.Http;
using Renvavex.CMS;
using Renvavex.Generic.Enum.CMS;
using System.Web.Http;
using Renvavex.Generic.Model;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class CouponController_Not_Yet : ApiController
    {
        /// <summary>
        /// The request body is not read; the local response object is discarded and the fixed 500
        /// payload below is sent.
        /// </summary>
        [HttpPost]
        public object GeneratePrintRecord([FromBody] RequestPrintCouponRequest request) {
            var response = new RequestPrintCouponResponse();
            try
            {
                
                response.code = 200;
                response.status = "success";
            }
            catch (Exception ex)
            {
                response.code = 500;
                response.status = "failed";
            }


            return ApiResponseHelper.ToJson(new
            {
                code=500,
                status = "faile"
            });

        }

        /// <summary>
        /// Behaves like GeneratePrintRecord: the body is ignored and the reply is always the code
        /// 500 payload.
        /// </summary>
        [HttpPost]
        public object RequestToPrint([FromBody] RequestPrintCouponRequest request) {

            var response = new RequestPrintCouponResponse();
            try
            {

                response.code = 200;
                response.status = "success";
            }
            catch (Exception ex)
            {
                response.code = 500;
                response.status = "failed";
            }


            return ApiResponseHelper.ToJson(new
            {
                code = 500,
                status = "faile"
            });
        }
    }
}
