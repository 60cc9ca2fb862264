/*
 * Receives entrance and exit events that are written after the fact and hands them to
 * ParkingRecordBll. Each action passes a new, empty licence recognition record and an empty plate
 * list, along with the status and laneID from the body. Every action replies with code 200 and has
 * no try/catch, so an exception from the business layer goes to Web API's own error handling
 * instead of this JSON body.
 */
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Models.LazyInsert;
using System;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class LazyInsertController : ApiController
    {
        /// <summary>
        /// 單獨處理非即時呼叫的 Entrance
        /// </summary>
        [HttpPost]
        public Object Entrance([FromBody] Models.LazyInsert.LazyInsertInfo info) {
            Bll.PRecord.ParkingRecordBll bll = new Bll.PRecord.ParkingRecordBll();
            Entity.PRecord.LicencerecogineRecord licenceRecord = new Entity.PRecord.LicencerecogineRecord();
            // An empty array rather than null is passed for the other plates.
            string[] OtherPlate = { };
            
            Utility.Log.LogHelper.WriteLog($"===============[入場]資料處理開始====================");
            Utility.Log.LogHelper.WriteLog($"/api/LazyInsert/Entrace status = {info.status} / laneID = {info.laneID}");
            Utility.Log.LogHelper.WriteLog($"此次為延遲寫入");
            // The -1 and the three empty strings are passed as fixed values; only status and
            // laneID come from the caller.
            bll.InsertParkingRecord(licenceRecord, OtherPlate, -1, "", "", "", info.status, info.laneID);

            return ApiResponseHelper.ToJson(new
            {
                code = 200,
                msg = "success"
            });
        }

        [HttpPost]
        public Object Exit([FromBody] Models.LazyInsert.LazyInsertInfo info)
        {
            Bll.PRecord.ParkingRecordBll bll = new Bll.PRecord.ParkingRecordBll();
            Entity.PRecord.LicencerecogineRecord licenceRecord = new Entity.PRecord.LicencerecogineRecord();
            string[] OtherPlate = { };

            Utility.Log.LogHelper.WriteLog($"===============[離場]資料處理開始====================");
            Utility.Log.LogHelper.WriteLog($"/api/LazyInsert/Exit status = {info.status} / laneID = {info.laneID}");
            Utility.Log.LogHelper.WriteLog($"此次為延遲寫入");


            // The starting value is replaced by the out parameter, and the charge flag returned by
            // OutParkingRecord is not used in the reply.
            int pIsCharge = 1;
            bll.OutParkingRecord(licenceRecord, OtherPlate, out pIsCharge , info.status, info.laneID);


            return ApiResponseHelper.ToJson(new
            {
                code = 200,
                msg = "success"
            });
        }

        [HttpPost]
        public Object SR810([FromBody] Models.LazyInsert.LazyInsertInfo info)
        {
            // Same processing as Exit; only the logged path differs.
            Bll.PRecord.ParkingRecordBll bll = new Bll.PRecord.ParkingRecordBll();
            Entity.PRecord.LicencerecogineRecord licenceRecord = new Entity.PRecord.LicencerecogineRecord();
            string[] OtherPlate = { };

            Utility.Log.LogHelper.WriteLog($"===============[離場]資料處理開始====================");
            Utility.Log.LogHelper.WriteLog($"/api/LazyInsert/SR810 status = {info.status} / laneID = {info.laneID}");
            Utility.Log.LogHelper.WriteLog($"此次為延遲寫入");
            int pIsCharge = 1;
            bll.OutParkingRecord(licenceRecord, OtherPlate, out pIsCharge, info.status, info.laneID);
            return ApiResponseHelper.ToJson(new
            {
                code = 200,
                msg = "success"
            });
        }
    }
}
