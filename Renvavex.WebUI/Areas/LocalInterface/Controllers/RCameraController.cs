/*
 * Handles plate-recognition pushes from cameras in the same way as NRCameraController, but without
 * model tagging. SIOIdentify stores triggers 8 and 4, and trigger 2 only for plates containing
 * '无', through InsertOperate. It always replies with the same shape, with info "ok" or "No".
 * InsertOperate saves the snapshot and then crops a fixed-size plate region from it, or builds a
 * reduced image when the plate has no readable characters. It writes the record without taking any
 * lock.
 */
using Renvavex.Bll.PRecord;
using Renvavex.Entity.PRecord;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Models.RCamera;
using System;
using System.Web.Http;
using System.Linq;
using System.Web;
using Renvavex.Generic;
using Renvavex.WebUI.WebUtil;
using Renvavex.Utility.Log;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class RCameraController : ApiController
    {
        //POST: api/RCamera
        [HttpPost]
        public Object SIOIdentify([FromBody] AlarmInfoPlateInfo AlarmInfoPlate)
        {
            // Kept outside the try block so the catch block and the final log can report the
            // plate.
            string licence = string.Empty;
            //廣為回復相機門開啟或關閉
            string Result = "No";
            bool Insert_State = false;
            try
            {
                //以檔案方式回傳影像以及上傳影像
                IdentifyResult Identify_Result = AlarmInfoPlate.AlarmInfoPlate;
                PlateResultInfo PlateResult = Identify_Result.result.PlateResult;
                RectResult RECT = PlateResult.location.RECT;
                string CameraIP = Identify_Result.ipaddr;
                // The plate is used exactly as sent, with no '*' removal.
                licence = PlateResult.license;

                LogHelper.WriteLog("Camera:" + CameraIP + "_" + PlateResult.license);

                // Any other trigger value leaves Insert_State false and the reply says "No".
                if (PlateResult.triggerType == 8 || PlateResult.triggerType == 4) //8:正常觸發，4:入場補拍
                {
                    //寫入資料庫中
                    Insert_State = InsertOperate(Identify_Result);
                }
                else if (PlateResult.triggerType == 2)//出场确认，系统触发
                {
                    if (PlateResult.license.Contains('无'))
                    {
                        Insert_State = InsertOperate(Identify_Result);
                    }
                }

            }
            catch (Exception ex)
            {
                // The plate captured before the failure is logged in both tag fields.
                Renvavex.Utility.Log.LogHelper.Write(Level.ERROR, "RCameraController_识别结果", ex.Message + "_" + ex.StackTrace.ToString() , licence, licence);
            }
            
            Result = "No";
            if (Insert_State)
            {
                Result = "ok";
            }
            
            ResultInfo Result_Info = new ResultInfo();
            Result_Info.content = ".....";
            Result_Info.info = Result;
            Result_Info.is_pay = "true";
            
            ReturnResult ReturnResult = new ReturnResult();
            ReturnResult.Response_AlarmInfoPlate = Result_Info;

            LogHelper.WriteLog("Return:" + licence + "_" + Result);

            // The reply goes back to the camera even after an exception.
            return ApiResponseHelper.ToJson(ReturnResult);
        }

        /// <summary>
        /// 攝影機辨識結果->資料寫入
        /// </summary>
        /// <param name="Identify_Result">辨識結果DataInfo</param>
        private bool InsertOperate(IdentifyResult Identify_Result)
        {
            PlateResultInfo PlateResult = Identify_Result.result.PlateResult;
            RectResult RECT = PlateResult.location.RECT;

            string ImgName = string.Empty;
            string imgfilePath = string.Empty;
            string PLATE = string.Empty;
            string ImgFullName = UtilCommon.GetImgFileName(out PLATE);
            // Unlike the NR version, imageFile is not null-checked, so a push without an image
            // throws and ends as a "No" reply.
            ImgName = UtilCommon.DownloadIOData(Guid.NewGuid().ToString().Replace("-", ""), PlateResult.imageFile, ImgFullName);
            if (!PlateResult.license.Contains('无'))
            {
                // Crops a 240×90 region starting 20 px left of and 25 px above the plate
                // rectangle, e.g. left 300 and top 400 give an origin of (280, 375).
                imgfilePath = UtilCommon.InterceptionImg(240, 90, System.Convert.ToInt32((System.Convert.ToInt32(RECT.left) - 20)), System.Convert.ToInt32((System.Convert.ToInt32(RECT.top) -25)), ImgFullName + ImgName, PlateResult.license, ImgFullName);
            }
            else
            {
                imgfilePath = UtilCommon.InOutImgSmaller(ImgFullName + ImgName, "無", ImgFullName);
                // Overwrites the plate so PlateNo is stored as this fixed text.
                PlateResult.license = "無牌车";
            }
            
            ParkingRecordBll parkingRecordBll = new ParkingRecordBll();

            var objInsert = new LicencerecogineRecord();
            objInsert.RecognizeTime = DateTime.Now;
            objInsert.PlateNo = PlateResult.license;
            objInsert.PlateType = PlateResult.type;
            objInsert.CarBrand = "";
            objInsert.CarColor = PlateResult.colorType;
            objInsert.Credibility = PlateResult.confidence;
            // There is no else branch, so when either path is empty PlateImg and CarImg keep the
            // entity's default values.
            if (imgfilePath != string.Empty && ImgName != string.Empty)
            {
                objInsert.PlateImg = PLATE + imgfilePath;
                objInsert.CarImg = PLATE + ImgName;
            }
            objInsert.RecognizeType = PlateResult.triggerType;
            objInsert.CameraIP = Identify_Result.ipaddr;
            objInsert.SerialNumber = Identify_Result.serialno;

            // Passes "2" through unchanged and returns the record layer's result directly, with no
            // lock around the insert.
            return parkingRecordBll.InsertInOutRecord(objInsert, "2");
        }







    }






}
