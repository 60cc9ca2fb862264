/*
 * Receives plate-recognition pushes from networked cameras and reports free parking spaces.
 * SIOIdentify reads the posted payload, tags the camera model, logs the read and, depending on the
 * trigger type, hands the result to InsertOperate. InsertOperate saves the snapshot and plate
 * images, builds a LicencerecogineRecord and stores it while holding the shared TrxLock. Whatever
 * happens, the camera gets the same reply shape, with info "ok" only when the insert succeeded.
 * SpaceNumController returns the summed space count from ParkingAreaLogic as JSON.
 */
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.Generic;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using Renvavex.Utility;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Models.RCamera;
using Renvavex.WebUI.WebUtil;
using SqlSugar;
using System;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// NRCameraController (New RCamera device)
    /// </summary>
    public class NRCameraController : ApiController
    {
        //POST: api/NRCamera
        /// <summary>
        /// 快狄
        /// </summary>
        /// <param name="AlarmInfoPlate"></param>
        /// <returns></returns>
        [HttpPost]
        public Object SIOIdentify([FromBody] AlarmInfoPlateInfo AlarmInfoPlate)
        {
            // Declared outside the try block so the catch block and the final log can still print
            // the plate, even when parsing fails partway through.
            string licence = string.Empty;
            // Stays false on any exception or skipped trigger, which makes the reply say "No".
            bool Insert_State = false;
            // Any null in the payload chain, such as a missing result or location, throws here and
            // falls to the catch block instead of failing the request.
            try
            {
                //以檔案方式回傳影像以及上傳影像
                IdentifyResult Identify_Result = AlarmInfoPlate.AlarmInfoPlate;
                PlateResultInfo PlateResult = Identify_Result.result.PlateResult;
                RectResult RECT = PlateResult.location.RECT;
                string CameraIP = Identify_Result.ipaddr;
                // Only this copy for logging has '*' removed; PlateResult.license keeps it and is
                // stored as received.
                licence = PlateResult.license.Replace("*", "");

                // Model strings other than the two matched below keep the Default model.
                LPRCameraModel lprCameraModel = LPRCameraModel.Default;
                if (AlarmInfoPlate.Model  == "Neurelli")
                {
                    lprCameraModel = LPRCameraModel.Neurelli;
                    // Changes the payload itself, so the logs and the stored SerialNumber both
                    // carry the combined value, e.g. serialno "A1" and deviceName "G2" give
                    // "A1-G2".
                    Identify_Result.serialno = Identify_Result.serialno + "-" + Identify_Result.deviceName;
                }
                else if (AlarmInfoPlate.Model == "Other")
                {
                    lprCameraModel = LPRCameraModel.Other;
                }

                LogHelper.WriteLog("Camera : " + CameraIP + " / plate => " + PlateResult.license + " / model = " + AlarmInfoPlate.Model + "/ serial => " + Identify_Result.serialno);
                CMSLogger.CreateCMSDebugLog("Camera:" + CameraIP + "_" + PlateResult.license, CMSLogLevel.INFO, CMSLogType.NORMAL, SolutionType.ParkingGuidance, CMSGenericEventType.LOG);
                CMSLogger.CreateCMSDebugLog("Camera : " + CameraIP + " / Serial = " + Identify_Result.serialno, CMSLogLevel.INFO, CMSLogType.NORMAL, SolutionType.ParkingGuidance, CMSGenericEventType.LOG);

                // Triggers 8 and 4 are always stored; trigger 2 is stored only for a plate
                // containing '无'; every other trigger value is logged but not stored.
                if (PlateResult.triggerType == 8 || PlateResult.triggerType == 4) //8:正常觸發，4:入場補拍
                {
                    //寫入資料庫中
                    Insert_State = InsertOperate(Identify_Result, lprCameraModel);
                }
                else if (PlateResult.triggerType == 2)//出场确认，系统触发
                {
                    if (PlateResult.license.Contains('无'))
                    {
                        Insert_State = InsertOperate(Identify_Result, lprCameraModel);
                    }
                }

            }
            catch (Exception ex)
            {
                // Written to both logs, and the second one is tagged with the plate captured
                // before the failure.
                LogHelper.WriteLog("NRCameraController_辨識結果" + ex.Message + "_" + ex.StackTrace.ToString());
                Renvavex.Utility.Log.LogHelper.Write(Level.ERROR, "NRCameraController_辨識結果", ex.Message + "_" + ex.StackTrace.ToString(), licence, licence);
            }

            string Result = "No";
            if (Insert_State)
            {
                Result = "ok";
            }

            // content and is_pay are fixed for every reply; only info varies.
            ResultInfo Result_Info = new ResultInfo();
            Result_Info.content = ".....";
            Result_Info.info = Result;
            Result_Info.is_pay = "true";

            ReturnResult ReturnResult = new ReturnResult();
            ReturnResult.Response_AlarmInfoPlate = Result_Info;

            LogHelper.WriteLog("Return:" + licence + "_" + Result);

            // The camera always receives this reply, even after an exception.
            return ApiResponseHelper.ToJson(ReturnResult);
        }



        /// <summary>
        /// 攝影機辨識結果->資料寫入
        /// </summary>
        /// <param name="Identify_Result">辨識結果DataInfo</param>
        /// <param name="lprCameraModel">LPRCameraModel</param>
        private bool InsertOperate(IdentifyResult Identify_Result, LPRCameraModel lprCameraModel = LPRCameraModel.Default)
        {
            bool Insert_State = false;
            PlateResultInfo PlateResult = Identify_Result.result.PlateResult;
            RectResult RECT = PlateResult.location.RECT;

            string ImgName = string.Empty;
            string imgfilePath = string.Empty;
            string PLATE = string.Empty;
            // When imageFile is null, both image paths stay empty, the plate text is kept, and the
            // record is stored with blank image fields.
            if (PlateResult.imageFile != null)
            {
                // The returned folder name is joined with each saved file name for disk access,
                // while the PLATE out value is prepended to the paths stored in the record.
                string ImgFullName = UtilCommon.GetImgFileName(out PLATE);
                // A dash-free GUID gives every snapshot a unique file name.
                ImgName = UtilCommon.DownloadIOData(Guid.NewGuid().ToString().Replace("-", ""), PlateResult.imageFile, ImgFullName);
                // Uses the camera's own plate crop only when the plate is readable and the crop
                // has data; otherwise it falls through to a reduced full image.
                if (!PlateResult.license.Contains('无') && PlateResult.imageFragmentFile != null && PlateResult.imageFragmentFileLen > 0) //有無牌車影像且不為0，則選有無牌車影像
                {
                    imgfilePath = UtilCommon.DownloadIOData(Guid.NewGuid().ToString().Replace("-", ""), PlateResult.imageFragmentFile, ImgFullName);
                }
                else
                {
                    imgfilePath = UtilCommon.InOutImgSmaller(ImgFullName + ImgName, "無", ImgFullName);
                    // This also overwrites a readable plate when no crop was sent, so PlateNo
                    // becomes this fixed text.
                    PlateResult.license = "無牌車";
                }
            }

            ParkingRecordBll parkingRecordBll = new ParkingRecordBll();

            var objInsert = new LicencerecogineRecord();
            objInsert.RecognizeTime = DateTime.Now;
            objInsert.PlateNo = PlateResult.license;
            objInsert.PlateType = PlateResult.type;
            objInsert.CarBrand = "";
            objInsert.CarColor = PlateResult.colorType;
            objInsert.Credibility = PlateResult.confidence;
            if (imgfilePath != string.Empty && ImgName != string.Empty)
            {
                objInsert.PlateImg = PLATE + imgfilePath;
                objInsert.CarImg = PLATE + ImgName;
            }
            else
            {
                // Empty strings rather than nulls are stored when either image is missing.
                objInsert.PlateImg = "";
                objInsert.CarImg = "";
            }

            //SIO：是否是進出辨識:("8", "正常觸發"), ("4", "入場補拍");
            //Other：是否是進出辨識(2：系統、3：補光 ==> 出場)
            objInsert.RecognizeType = PlateResult.triggerType;
            objInsert.CameraIP = Identify_Result.ipaddr;
            objInsert.SerialNumber = Identify_Result.serialno;

            // Serializes inserts across every request that uses TrxLock.Lock, so concurrent camera
            // pushes write one at a time.
            lock (TrxLock.Lock)
            {
                // The "2" argument is passed through unchanged to the record layer.
                Insert_State = parkingRecordBll.InsertInOutRecord(objInsert, "2");
            }

            return Insert_State;
        }







    }




    /// <summary>
    /// 剩余车位数
    /// </summary>
    public class SpaceNumController : ApiController
    {
        Renvavex.Logic.PConfig.ParkingAreaLogic PAreaLogic;

        public SpaceNumController()
        {
            // Web API builds a new controller for each request, so each call gets a fresh logic
            // instance.
            PAreaLogic = new Logic.PConfig.ParkingAreaLogic();
        }

        /// <summary>
        /// 剩余车位数
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public Object GetSpaceNum()
        {
            try
            {
                int Num = 0;

                // The total comes from ParkingAreaLogic; this method only formats it as a string.
                Num = PAreaLogic.GetSumSpaceNum();

                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    msg = "success",
                    resultStr = Num.ToString()
                });
            }
            catch (Exception ex)
            {
                // Logged with "Interface" as both tag values because no plate is involved.
                Renvavex.Utility.Log.LogHelper.Write(Level.ERROR, "GetSpaceNum_剩余车位数", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                // code is a string here, with no resultStr field.
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    msg = "faile",
                });
            }
        }


        [HttpGet]
        public Object Get()
        {
            // Unlike GetSpaceNum, code is a number here and resultStr is a fixed value that does
            // not depend on any data.
            return ApiResponseHelper.ToJson(new ApiResulStr
            {
                code = 200,
                msg = "success",
                resultStr = "777777777777"
            });
        }



    }









}
