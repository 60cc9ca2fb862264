/*
 * Serves the parking area pages and the remaining-slot counters. Form, GetForm, Delete, Index,
 * CorrectionNum and GetParkingArea pass through to a ParkingAreaLogic created in the constructor,
 * and they answer with JSON or with the base controller's Success and Error helpers. GetAreaList
 * and GetVehicleType build dropdown items, each list led by a "0" placeholder. SetRemainingSlotNum
 * resolves one area, either by id or by vehicle type, and reads its current counts and capacities.
 * It then writes a new temporary or fixed remaining count after checking it against the area's
 * capacity, and against zero when decrementing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Filters;
using Renvavex.Utility.Operator;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    /// <summary>
    /// Body of a SetRemainingSlotNum call. action picks the change: 0 sets the count to value, 1
    /// adds one and -1 subtracts one. slotType 1 targets temporary slots, and any other value
    /// targets fixed slots. areaID selects the area; when it is 0 or -1, the area is found from
    /// VehicleType instead. value is read only when action is 0.
    /// </summary>
    public class SetRemainingSlotNumRequest
    {
        public int areaID { get; set; }
        public int slotType { get; set; }
        public Renvavex.Generic.Enum.VehicleType VehicleType { get; set; }
        public int action { get; set; }
        public int value { get; set; }
    }




    public class ParkingAreaController : WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Assigned in the constructor, so each controller instance has its own logic object.
        /// </summary>
        ParkingAreaLogic PAreaLogic;
        //提供給入口一般用
        #region [ 檢視 ]

        /// <summary>
        /// 檢視頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        /// 提供給中控機用
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CIndex()
        {

            // Returns the same kind of view as Index, but this action carries no AuthorizeChecked
            // attribute.
            return View();
        }

        #endregion

        #region [ 表單 ]

        /// <summary>
        /// 表單頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult form()
        {

            return View();
        }


        public ParkingAreaController() { PAreaLogic = new ParkingAreaLogic(); }


        #endregion

        #region [ 數據 ]

        /// <summary>
        /// 獲取表格數據
        /// </summary>
        /// <param name="pageIndex">當前頁碼</param>
        /// <param name="pageSize">每頁顯示數量</param>
        /// <param name="keyWord">關鍵字</param>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string keyWord)
        {
            int recordCount = 0;
            // GetList returns one page and sets recordCount to the total number of matching areas,
            // which becomes count for the grid pager.
            var list = PAreaLogic.GetList(pageIndex, pageSize, keyWord, out recordCount);
            LayPadding<ParkingArea> data = new LayPadding<ParkingArea>()
            {
                result = true,
                msg = "success",
                list = list,
                count = recordCount
            };
            return Content(data.ToJson());
        }
        #endregion

        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(ParkingArea model)
        {

            // An empty Id inserts a new area; otherwise the posted VehicleType is logged and the
            // area with that Id is updated. An affected count of zero or less is reported as
            // failure.
            if (model.Id.IsNullOrEmpty())
            {
                if (PAreaLogic.Insert(model) <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            else
            {
                CMS.CMSLogger.CreateCMSDebugLog($"VehicleType => update Form {model.VehicleType}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                if (PAreaLogic.Update(model) <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }

        }

        /// <summary>
        /// 加載表單數據
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            // Looks up one area by key and returns it serialised as JSON.
            var data = PAreaLogic.Get(primaryKey);
            return Content(data.ToJson());
        }

        /// <summary>
        /// 取得停車場區域清單
        /// </summary>
        /// <returns></returns>
        public ActionResult GetAreaList()
        {
            var list = PAreaLogic.GetList();
            List<TreeSelect> items = new List<TreeSelect>();
            // The first item always has id "0" and a placeholder label, so real area ids follow it
            // in the order GetList returns them.
            TreeSelect item = new TreeSelect();
            item.id = "0";
            item.text = "請選擇";
            items.Add(item);
            foreach (var res in list)
            {
                item = new TreeSelect();
                item.id = res.Id.ToString();
                item.text = res.AreaName;
                items.Add(item);
            }

            return Content(items.ToJson());
        }

        /// <summary>
        /// Builds the vehicle type dropdown from the VehicleType enum, not from stored data.
        /// </summary>
        public ActionResult GetVehicleType()
        {
            List<TreeSelect> items = new List<TreeSelect>();

            TreeSelect item = new TreeSelect();
            item.id = "0";
            item.text = "請選擇";
            items.Add(item);

            // Enum.GetValues lists a value once per member name, and Distinct compares by value,
            // so each numeric vehicle type yields one item. A value with no case below keeps an
            // empty label but is still added, with its integer value as id.
            foreach (Generic.Enum.VehicleType res in Enum.GetValues(typeof(Generic.Enum.VehicleType)).Cast<Generic.Enum.VehicleType>().Distinct())
            {
                string name = "";

                switch (res)
                {
                    case Generic.Enum.VehicleType.Car:
                        name = "汽車";
                        break;
                    case Generic.Enum.VehicleType.Bicycle:
                        name = "腳踏車";
                        break;
                    case Generic.Enum.VehicleType.Bus:
                        name = "公車";
                        break;
                    case Generic.Enum.VehicleType.PoliceCar:
                        name = "警車";
                        break;
                    case Generic.Enum.VehicleType.GovernmentCar:
                        name = "政府車";
                        break;
                    case Generic.Enum.VehicleType.LargeMotorcycle:
                        name = "大型重機 (黃牌)";
                        break;
                    case Generic.Enum.VehicleType.LargeMotorcycleRed:
                        name = "大型重機 (紅牌)";
                        break;
                    case Generic.Enum.VehicleType.NormalMotorcycle:
                        name = "一般機車 (白牌)";
                        break;
                    case Generic.Enum.VehicleType.Truck:
                        name = "大型車 ";
                        break;

                    default:
                        break;
                }

                item = new TreeSelect();
                item.id = ((int)res).ToString();
                item.text = name;
                items.Add(item);
            }

            return Content(items.ToJson());

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // The return value of Delete is read as an affected count, and zero or less is
            // reported as failure.
            if (PAreaLogic.Delete(primaryKey) <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            else
            {
                return Success("恭喜您，操作成功。");
            }

        }

        /// <summary>
        /// 停車場修正數量
        /// </summary>
        /// <param name="TRemainingNum"></param>
        /// <param name="FRemainingNum"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CorrectionNum(string TRemainingNum, string FRemainingNum, string Id)
        {
            // Both counts arrive as strings and are parsed with int.Parse, so a missing or
            // non-numeric value throws an exception before the logic layer is called, and no Error
            // response is returned.
            if (PAreaLogic.CorrectionNum(int.Parse(TRemainingNum), int.Parse(FRemainingNum), Id) <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            else
            {
                return Success("恭喜您，操作成功。");
            }
        }



        [HttpPost]
        public ActionResult SetRemainingSlotNum([System.Web.Http.FromBody] SetRemainingSlotNumRequest request)
        {
            // result stays 0 unless one of the branches below writes, so an action other than 0, 1
            // or -1 ends in the generic failure response.
            int result = 0;

            string areaId = request.areaID.ToString();
            ParkingArea parkingAreaParam;



            // An areaID of 0 or -1 means no area was chosen. In that case the area configured for
            // the request's VehicleType is used, and its Id becomes the target; otherwise the area
            // is loaded by areaID.
            if (areaId == null || areaId == "" || areaId == "-1" || areaId == "0")
            {
                parkingAreaParam = PAreaLogic.GetAreaByVehicleType(request.VehicleType);
                areaId = parkingAreaParam.Id;

            }
            else
            {
                parkingAreaParam = PAreaLogic.Get(request.areaID.ToString());
                areaId = request.areaID.ToString();


            }




            //手動設定

            if (request.action == 0)
            {

                if (request.slotType == 1)
                {


                    // A manual value is accepted when it does not exceed TemporaryNum. With
                    // TemporaryNum 50, a value of 60 is refused with an Error naming both numbers,
                    // and nothing is written.
                    if (request.value <= parkingAreaParam.TemporaryNum)
                    {
                        // The log line records the current operator's account together with the
                        // old and new temporary counts.
                        CMS.CMSLogger.CreateCMSDebugLog($"{OperatorProvider.Instance.Current.Account} => 手動設定 臨停車位 = {request.value} / {parkingAreaParam.TRemainingNum} => {request.value}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        result = PAreaLogic.SetTempRemainingSlotNum(request.value, areaId);
                    }
                    else
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘臨停車位數 {request.value} 超過 上限 {parkingAreaParam.TemporaryNum}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error($"設定之剩餘臨停車位數 {request.value} 超過 上限 {parkingAreaParam.TemporaryNum}");
                    }
                }
                else
                {

                    // Same capacity check for fixed slots, this time against FixedNum.
                    if (request.value <= parkingAreaParam.FixedNum)
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"手動設定 固定車位 = {request.value} / {parkingAreaParam.FRemainingNum} => {request.value}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        result = PAreaLogic.SetFixedRemainingSlotNum(request.value, areaId);
                    }
                    else
                    {


                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘固定車位數 {request.value} 超過 上限 {parkingAreaParam.FixedNum}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error($"設定之剩餘固定車位數 {request.value} 超過 上限 {parkingAreaParam.FixedNum}");
                    }
                }

            }
            else if (request.action == 1)
            {
                if (request.slotType == 1)
                {
                    // The increment is computed from the count read above. With TRemainingNum 50
                    // and TemporaryNum 50, the new value 51 exceeds the cap and the request is
                    // refused; with TRemainingNum 49, the count becomes 50.
                    if (parkingAreaParam.TRemainingNum + 1 <= parkingAreaParam.TemporaryNum)
                    {
                        result = PAreaLogic.SetTempRemainingSlotNum(parkingAreaParam.TRemainingNum + 1, areaId);

                        CMS.CMSLogger.CreateCMSDebugLog($"手動設定 臨停車位 + 1 / {parkingAreaParam.TRemainingNum} => {parkingAreaParam.TRemainingNum + 1}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);
                    }
                    else
                    {

                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘臨停車位數 {parkingAreaParam.TRemainingNum + 1} 超過 上限 {parkingAreaParam.TemporaryNum}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error($"設定之剩餘臨停車位數 {parkingAreaParam.TRemainingNum + 1} 超過 上限 {parkingAreaParam.TemporaryNum}");
                    }
                }
                else
                {
                    // The same capacity check for one more fixed slot, using FRemainingNum and
                    // FixedNum.
                    if (parkingAreaParam.FRemainingNum + 1 <= parkingAreaParam.FixedNum)
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"手動設定 固定車位 + 1 / {parkingAreaParam.FRemainingNum} => {parkingAreaParam.FRemainingNum + 1}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        result = PAreaLogic.SetFixedRemainingSlotNum(parkingAreaParam.FRemainingNum + 1, areaId);
                    }
                    else
                    {

                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘固定車位數 {parkingAreaParam.FRemainingNum + 1} 超過 上限 {parkingAreaParam.FixedNum}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error($"設定之剩餘固定車位數 {parkingAreaParam.FRemainingNum + 1} 超過 上限 {parkingAreaParam.FixedNum}");
                    }
                }



            }
            else if (request.action == -1)
            {
                if (request.slotType == 1)
                {
                    // A decrement is refused when the count is already 0, so this path never
                    // stores a negative temporary count.
                    if (parkingAreaParam.TRemainingNum - 1 < 0)
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘臨停車位數不得小於 0", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error("設定之剩餘臨停車位數不得小於 0");
                    }
                    else
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"手動設定 臨停車位 - 1 / {parkingAreaParam.TRemainingNum} => {parkingAreaParam.TRemainingNum - 1}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        result = PAreaLogic.SetTempRemainingSlotNum(parkingAreaParam.TRemainingNum - 1, areaId);
                    }

                }
                else
                {
                    // The same zero floor applies to fixed slots: FRemainingNum 0 is refused and 3
                    // becomes 2.
                    if (parkingAreaParam.FRemainingNum - 1 < 0)
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"設定之剩餘臨停車位數不得小於 0", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        return Error("設定之剩餘固定車位數不得小於 0");
                    }
                    else
                    {
                        CMS.CMSLogger.CreateCMSDebugLog($"手動設定 固定車為 - 1 / {parkingAreaParam.FRemainingNum} => {parkingAreaParam.FRemainingNum - 1}", Generic.Enum.CMS.CMSLogLevel.Info, Generic.Enum.CMS.CMSLogType.DEBUG, Generic.Enum.SolutionType.Renvavex, Generic.Enum.CMS.CMSGenericEventType.FunctionCalled);

                        result = PAreaLogic.SetFixedRemainingSlotNum(parkingAreaParam.FRemainingNum - 1, areaId);
                    }
                }


            }




            // The return values of both set methods are read as affected counts, and zero or less
            // becomes the generic failure message.
            if (result <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            else
            {
                return Success("恭喜您，操作成功。");
            }
        }

        //獲取停車場信息
        [HttpPost]
        public ActionResult GetParkingArea()
        {
            // Returns every area without paging, in the ExcelPadding envelope, with count set to
            // the list size.
            var data = PAreaLogic.GetList();
            ExcelPadding<ParkingArea> rel = new ExcelPadding<ParkingArea>()
            {
                msg = "success",
                data = data,
                count = data.Count
            };
            return Content(rel.ToJson());
        }
    }
}
