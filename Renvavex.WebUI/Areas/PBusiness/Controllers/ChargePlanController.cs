/*
 * Exposes the parking charge-plan screens and their data endpoints as MVC actions, all delegating
 * storage and lookups to a single ChargePlanLogic instance held for the life of the controller.
 * The GET actions only return views, while the POST actions turn posted form values into
 * ChargePlanInfo, Chargeplan, UsuallyHoliday and UsuallyHolidayRule entities and write them
 * through that instance. Three save paths exist: Form saves a flat day-price plan, TForm saves a
 * plan plus a list of time-band price rows, and FForm saves a plan plus weekday/holiday settings
 * and six interval rules. The matching GetForm, GetChargePlanTwo and GetFForm read those records
 * back and flatten them into string-valued models serialized as JSON. CFormInfo prices a stay on
 * demand through CalculateCostBll, and Delete removes a plan together with every dependent record
 * keyed from it.
 */
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Entity.PCharge;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PCharge;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.Log;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Controllers;
using Renvavex.WebUI.Areas.PBusiness.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    /// <summary>
    /// The class-level LoginChecked(true) applies to every action below; individual actions
    /// additionally carry AuthorizeChecked(false) where shown.
    /// </summary>
    [LoginChecked(true)]
    public class ChargePlanController : BaseController
    {
        /// <summary>
        /// Shared by every action in the request; created once per controller instance, so no state
        /// is carried between requests through it.
        /// </summary>
        ChargePlanLogic dll;
        public ChargePlanController()
        {
            dll = new ChargePlanLogic();
        }

        #region 視圖功能
        /// <summary>
        /// 收費方案-首頁
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        //收費方案頁面
        /// <summary>
        /// 收費方案修改頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        /// <summary>
        /// 階梯式收費方案頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult CForm()
        {
            return View();
        }

        /// <summary>
        /// 即時計費
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CFormInfo(string Intime, string OutTime, string primaryKey, string singleType)
        {
            // The plan must exist: its Area, CarType and BusinessId are dereferenced below, and
            // Area must parse as an int for the "0" branch. Intime and OutTime go through
            // Convert.ToDateTime, so a null string becomes DateTime.MinValue and a malformed one
            // throws.
            ChargePlanInfo chargePlanInfo = dll.Get(primaryKey);
            // A new calculator is built per call; the two branches differ in how the plan is
            // located, by its area/car-type/business triple or by primaryKey directly.
            CalculateCostBll calculateCostBll = new CalculateCostBll();
            //根據收費方案計算機費用
            if (singleType == "0")//多對單
            {
                // In this branch the plan is identified only by its area, car type and business
                // id, so primaryKey is used just to look those up; the literal 1 and empty string
                // are passed unchanged to the calculator.
                double chargeAmount = calculateCostBll.CalculateChargeAmount(Convert.ToDateTime(Intime), Convert.ToDateTime(OutTime), int.Parse(chargePlanInfo.Area), chargePlanInfo.CarType.Value, chargePlanInfo.BusinessId.Value, 1, "");//計算出應繳費用
                // The amount is returned as bare text using the server culture's double
                // formatting, not as JSON, so the caller must parse the number itself.
                return Content(chargeAmount.ToString(), "text/html");
            }
            else
            {
                // Any singleType other than "0", including null, takes this branch and prices
                // against the plan's primary key.
                double chargeAmount = calculateCostBll.SingleCalculateChargeAmount(Convert.ToDateTime(Intime), Convert.ToDateTime(OutTime), primaryKey, 1, "");//計算出應繳費用
                return Content(chargeAmount.ToString(), "text/html");
            }
        }

        //收費方案頁面
        [HttpGet]
        public ActionResult TForm()
        {            
            return View();
        }

        /// <summary>
        /// Serves the view for the time-band plan editor; its data comes from GetChargePlanTwo and
        /// it posts back to the TForm overload that takes ChargePlanOne.
        /// </summary>
        [HttpGet]
        public ActionResult FForm()
        {
            return View();
        }

        /// <summary>
        /// 五次收費方案
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetChargePlanTwo(string primaryKey)
        {
            // Paging is fixed, so at most 100 time-band rows are ever returned for one plan,
            // however many are stored.
            int pageIndex = 1;//當前頁碼
            int pageSize = 100;//行數
            int totalRecord = 0;
            // These "0" defaults are the filter used when primaryKey is "0", i.e. when the editor
            // is opening for a new plan rather than an existing one.
            string Area = "0";
            string CarType = "0";
            string BusinessId = "0";
            //是修改的時候
            if (primaryKey != "0")
            {
                // For an existing plan, its Area, CarType and BusinessId become the filter, so the
                // returned rows are those sharing that key triple, not rows linked by MID.
                ChargePlanInfo one = dll.Get(primaryKey); //修改的時候傳來的數據實體
                Area = one.Area;
                CarType = one.CarType.ToString();
                BusinessId = one.BusinessId.ToString();
            }
            //獲取列表
            var list = dll.GetList(pageIndex, pageSize, Area, CarType, BusinessId, ref totalRecord);

            // Wraps the rows in the paging envelope the page expects: result and msg are constant,
            // list is the rows, and count is the total reported through the ref parameter.
            var jsonData = new LayPadding<Chargeplan>()
            {
                result = true,
                msg = "success",
                list = list,
                count = totalRecord
            };

            // Serialized manually and returned as Content rather than through Json(), so the
            // content type is the MVC default.
            return Content(jsonData.ToJson());

        }

        /// <summary>
        /// 一次收費方案，二次收費方案，三次收費方案，五次收費方案，六次收費方案
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {

            // The plan must exist; every field below is read from it without a null check.
            ChargePlanInfo one = dll.Get(primaryKey); //修改的時候傳來的數據實體

            // Flattens the stored plan into a string-only model so the form fields can bind
            // directly from JSON.
            ChargePlanOne obj = new ChargePlanOne();

            obj.Id = one.Id.ToString();
            obj.AreaType = one.AreaType.ToString();
            obj.BusinessId = one.BusinessId.ToString();
            obj.Area = one.Area;
            obj.CarType = one.CarType.ToString();
            obj.DayNightDifferent = one.DayNightDifferent.ToString();
            // Day and night start times are always reported as "00:00", independent of what the
            // stored plan holds.
            obj.DayStart = "00:00";
            obj.NightStart = "00:00";

            obj.DayType = one.DayType.ToString();
            obj.DayPrice = one.DayPrice.ToString();
            obj.DayUnit = one.DayUnit.ToString();
            obj.HDayPrice = one.HDayPrice.ToString();
            obj.HDayUnit = one.HDayUnit.ToString();
            obj.NDayPrice = one.NDayPrice.ToString();
            obj.DayFreeTime = one.DayFreeTime.ToString();
            obj.DayMaxCost = one.DayMaxCost.ToString();
            // All night-tariff fields are returned as "0" regardless of the stored values, so this
            // editor only ever shows day pricing.
            obj.NightType = "0";
            obj.NightPrice = "0";
            obj.NightUnit = "0";
            obj.HNightPrice ="0";
            obj.HNightUnit ="0";
            obj.NNightPrice = "0";
            obj.NightFreeTime = "0";
            obj.NightMaxCost = "0";

            obj.TimeRound = one.TimeRound.ToString();
            obj.ChangeRound = one.ChangeRound.ToString();
            obj.DivisonType = one.DivisonType.ToString();
            obj.Unit = one.Unit.ToString();
            // MaxMoney is filled from DayMaxCost, mirroring the save paths, which write DayMaxCost
            // into MaxMoney.
            obj.MaxMoney = one.DayMaxCost.ToString();
            obj.CheckWrongPeak = one.WrongPeak.ToString();

            // Wtime is passed through unchanged; it is the checkDays string that Form or TForm
            // stored.
            obj.CheckDataTime = one.Wtime;
            // Stored week info is converted back into the numeric form the checkboxes use; an
            // empty or null value yields an empty string instead.
            if (!one.WeekInfo.IsNullOrEmpty())
            {
                obj.CheckCycleInfo = WebUtil.ConfigComon.GetWeekNumInfo(one.WeekInfo);
            }
            else
            {
                obj.CheckCycleInfo = "";
            }
            // IsCharge is always reported as 0 here, matching the 0 that every save path writes.
            obj.IsCharge = 0;

            obj.State = one.State.ToString();

            return Content(obj.ToJson());

        }

        /// <summary>
        /// 四次收費方案
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetFForm(string primaryKey)
        {

            // The plan must exist; its MID is the key to the weekday/holiday header and its
            // interval rules.
            ChargePlanInfo one = dll.Get(primaryKey); //修改的時候傳來的數據實體
            // Reads the header record by MID; it must exist, since its fields are dereferenced
            // without checks below.
            UsuallyHoliday usuall = dll.GetUsuallyHoliday(one.MID);//獲取平假日的信息
            // The interval rules come back as a list; their order decides which of the three slots
            // each one fills below.
            List <UsuallyHolidayRule> usuallyRule = dll.GetUsuallyHolidayRule(one.MID);//獲取平假日的過渡區間信息

            ChargeUsuallyHoliday obj = new ChargeUsuallyHoliday();
            
            obj.MId = one.MID.ToString();
            obj.Id = one.Id.ToString();
            obj.AreaType = one.AreaType.ToString();
            obj.BusinessId = one.BusinessId.ToString();
            obj.Area = one.Area;
            obj.CarType =one.CarType.ToString();
            obj.State = one.State.ToString();
            obj.TimeRound = one.TimeRound.ToString();
            obj.ChangeRound = one.ChangeRound.ToString();
            obj.Unit = one.Unit.ToString();
            obj.RateName = one.RateName;
            obj.RateGrade = one.RateGrade.ToString();
            // BeginTime and EndTime must both have values, because .Value throws on an empty
            // nullable; they are formatted with a 24-hour clock.
            obj.BeginTime = one.BeginTime.Value.ToString("yyyy-MM-dd HH:mm:ss");     
            obj.EndTime= one.EndTime.Value.ToString("yyyy-MM-dd HH:mm:ss"); 

            // The mode value decides later whether holiday dates are included; FForm writes it
            // from the iSUsuallyHoliday field.
            obj.CheckUsuallyHoliday = usuall.ISUsuallyHoliday.ToString();
            if (usuall.UsuallyWeekInfo != null && usuall.UsuallyWeekInfo != string.Empty)
            {
                obj.CheckUsuallyWeekInfo = WebUtil.ConfigComon.GetWeekNumInfo(usuall.UsuallyWeekInfo);
            }
            if (usuall.HolidayWeekInfo != null && usuall.HolidayWeekInfo != string.Empty)
            {
                obj.CheckHolidayWeekInfo = WebUtil.ConfigComon.GetWeekNumInfo(usuall.HolidayWeekInfo);
            }             
            obj.UsuallyFreeTime = usuall.UsuallyFreeTime.ToString();
            obj.UsuallyMaxMoney = usuall.UsuallyMaxMoney.ToString();
            obj.UsuallyDivisonType = usuall.UsuallyDivisonType.ToString();
            obj.HolidayFreeTime = usuall.HolidayFreeTime.ToString();
            obj.HolidayMaxMoney = usuall.HolidayMaxMoney.ToString();
            obj.HolidayFreeTime  = usuall.HolidayFreeTime.ToString();
            obj.HolidayMaxMoney = usuall.HolidayMaxMoney.ToString();
            obj.HolidayDivisonType = usuall.HolidayDivisonType.ToString();

            obj.UsuallyDate = usuall.UsuallyDate;
            // Holiday dates are only sent when the mode is "2", matching FForm, which only stores
            // them in that mode; otherwise HolidayDate stays unset in the JSON.
            if (obj.CheckUsuallyHoliday == "2")
            {
                obj.HolidayDate = usuall.HolidayDate;
            }
            obj.UsuallyHeadSplitRule = usuall.UsuallyHeadSplitRule.ToString();
            obj.HolidHeadSplitRule = usuall.HolidHeadSplitRule.ToString();
            obj.UHReckonSplitRule = usuall.UHReckonSplitRule.ToString();

            // Rules are split by their UsuallyHoliday flag into up to three weekday slots (flag 1)
            // and three holiday slots (flag 2), in list order.
            if (usuallyRule.Count > 0)
            {
                // Separate counters per kind: with rules ordered weekday, holiday, weekday, the
                // first goes to UsuallyOne, the second to HolidayOne and the third to UsuallyTwo.
                int numUsuall = 0;
                int numHolly = 0;
                // A fourth or later rule of one kind still increments its counter but matches no
                // branch, so it is silently left out of the response.
                foreach (UsuallyHolidayRule item in usuallyRule)
                {
                    // Flag value 1 marks a weekday rule; rules with any flag other than 1 or 2 are
                    // skipped entirely.
                    if (item.UsuallyHoliday == 1)
                    {
                        if (numUsuall == 0)
                        {
                            obj.UsuallyBTimeIntervalOne = item.BTimeInterval;
                            obj.UsuallyETimeIntervalOne = item.ETimeInterval;
                            obj.UsuallyDayPriceOne = item.DayPrice.ToString();
                            obj.UsuallyDayUnitOne = item.DayUnit.ToString();
                            obj.UsuallyHDayPriceOne = item.HDayPrice.ToString();
                            obj.UsuallyHDayUnitOne = item.HDayUnit.ToString();
                            obj.UsuallyDayMaxCostOne = item.DayMaxCost.ToString();
                        }
                        else if (numUsuall == 1)
                        {
                            obj.UsuallyBTimeIntervalTwo = item.BTimeInterval;
                            obj.UsuallyETimeIntervalTwo = item.ETimeInterval;
                            obj.UsuallyDayPriceTwo = item.DayPrice.ToString();
                            obj.UsuallyDayUnitTwo = item.DayUnit.ToString();
                            obj.UsuallyHDayPriceTwo = item.HDayPrice.ToString();
                            obj.UsuallyHDayUnitTwo = item.HDayUnit.ToString();
                            obj.UsuallyDayMaxCostTwo = item.DayMaxCost.ToString();
                        }
                        else if (numUsuall == 2)
                        {
                            obj.UsuallyBTimeIntervalThree = item.BTimeInterval;
                            obj.UsuallyETimeIntervalThree = item.ETimeInterval;
                            obj.UsuallyDayPriceThree = item.DayPrice.ToString();
                            obj.UsuallyDayUnitThree = item.DayUnit.ToString();
                            obj.UsuallyHDayPriceThree = item.HDayPrice.ToString();
                            obj.UsuallyHDayUnitThree = item.HDayUnit.ToString();
                            obj.UsuallyDayMaxCostThree = item.DayMaxCost.ToString();
                        }
                        // Advanced only for weekday rules, so holiday rules do not shift the
                        // weekday slot index.
                        numUsuall++;
                    }
                    // Flag value 2 marks a holiday rule and is handled exactly like the weekday
                    // block, filling the Holiday-prefixed slots.
                    if (item.UsuallyHoliday == 2)
                    {
                        if (numHolly == 0)
                        {
                            obj.HolidayBTimeIntervalOne = item.BTimeInterval;
                            obj.HolidayETimeIntervalOne = item.ETimeInterval;
                            obj.HolidayDayPriceOne = item.DayPrice.ToString();
                            obj.HolidayDayUnitOne = item.DayUnit.ToString();
                            obj.HolidayHDayPriceOne = item.HDayPrice.ToString();
                            obj.HolidayHDayUnitOne = item.HDayUnit.ToString();
                            obj.HolidayDayMaxCostOne = item.DayMaxCost.ToString();
                        }
                        else if (numHolly == 1)
                        {
                            obj.HolidayBTimeIntervalTwo = item.BTimeInterval;
                            obj.HolidayETimeIntervalTwo = item.ETimeInterval;
                            obj.HolidayDayPriceTwo = item.DayPrice.ToString();
                            obj.HolidayDayUnitTwo = item.DayUnit.ToString();
                            obj.HolidayHDayPriceTwo = item.HDayPrice.ToString();
                            obj.HolidayHDayUnitTwo = item.HDayUnit.ToString();
                            obj.HolidayDayMaxCostTwo = item.DayMaxCost.ToString();
                        }
                        else if (numHolly == 2)
                        {
                            obj.HolidayBTimeIntervalThree = item.BTimeInterval;
                            obj.HolidayETimeIntervalThree = item.ETimeInterval;
                            obj.HolidayDayPriceThree = item.DayPrice.ToString();
                            obj.HolidayDayUnitThree = item.DayUnit.ToString();
                            obj.HolidayHDayPriceThree = item.HDayPrice.ToString();
                            obj.HolidayHDayUnitThree = item.HDayUnit.ToString();
                            obj.HolidayDayMaxCostThree = item.DayMaxCost.ToString();
                        }
                        numHolly++;
                    }
                }
            }

            // Any slot not filled by a rule is serialized with the model's default for that
            // property.
            return Content(obj.ToJson());

        }

        /// <summary>
        /// 五收费方案修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="WrongPeaks"></param>
        /// <param name="checkDays"></param>
        /// <param name="checkWeek"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult TForm(ChargePlanOne model, string WrongPeaks, string checkDays, string checkWeek, string Btime, string Etime, string PriceInfo)
        {
            // Builds a fresh plan entity from the posted form; the same object drives both the
            // insert and the update branch.
            ChargePlanInfo chargePlan = new ChargePlanInfo();
            // MID is the first 8 bytes of a new GUID read as a signed 64-bit integer, so it may
            // carry a leading minus sign; a new value is generated on every save, including edits.
            chargePlan.MID = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
            chargePlan.AreaType = int.Parse(model.AreaType);
            chargePlan.BusinessId = int.Parse(model.BusinessId);
            chargePlan.Area = model.Area;
            chargePlan.CarType = int.Parse(model.CarType);
            // The time-band editor does not use day/night splitting, so these fields are fixed at
            // zero or "00:00".
            chargePlan.DayNightDifferent = 0;
            chargePlan.DayStart = "00:00";
            chargePlan.NightStart = "00:00";

            // Per-day price fields are zeroed because pricing for this plan kind comes from the
            // time-band rows written below.
            chargePlan.DayType = 0;
            chargePlan.DayPrice = 0;
            chargePlan.DayUnit = 0;
            chargePlan.HDayPrice = 0;
            chargePlan.HDayUnit = 0;
            chargePlan.NDayPrice = 0;
            chargePlan.DayFreeTime = int.Parse(model.DayFreeTime);
            chargePlan.DayMaxCost = Convert.ToDouble(model.DayMaxCost);

            chargePlan.NightType = 0;
            chargePlan.NightPrice = 0;
            chargePlan.NightUnit = 0;
            chargePlan.HNightPrice = 0;
            chargePlan.HNightUnit = 0;
            chargePlan.NNightPrice = 0;
            chargePlan.NightFreeTime = 0;
            chargePlan.NightMaxCost = 0;

            chargePlan.TimeRound = int.Parse(model.TimeRound);
            chargePlan.ChangeRound = int.Parse(model.ChangeRound);
            chargePlan.DivisonType = int.Parse(model.DivisonType);
            chargePlan.Unit = Convert.ToDouble(model.Unit);
            chargePlan.MaxTime = 0;
            // MaxTime is fixed at zero for this plan kind.
            chargePlan.MaxMoney = Convert.ToDouble(model.DayMaxCost);
            chargePlan.WrongPeak = int.Parse(WrongPeaks);
            
            // Week info is only converted when present; otherwise WeekInfo keeps its default.
            if (!string.IsNullOrEmpty(checkWeek))
            {
                // Drops the final character before conversion, so a one-character value becomes an
                // empty string.
                chargePlan.WeekInfo = ConfigComon.GetWeekEnglisInfo(checkWeek.Substring(0, checkWeek.Length - 1));
            }

            // WFreeDate is always stored empty; checkDays is stored unchanged as Wtime.
            chargePlan.WFreeDate = "";
            chargePlan.Wtime = checkDays;
            chargePlan.IsCharge = 0;
            chargePlan.State = int.Parse(model.State);

            // The validity window is always now through ten years from now, overwriting any
            // earlier window on edit.
            chargePlan.BeginTime = DateTime.Now;
            chargePlan.EndTime = DateTime.Now.AddYears(10);

            // The update stamp is set on both paths; the create stamp is only added when
            // inserting.
            chargePlan.UpdateDate = DateTime.Now;
            chargePlan.UpdateId = OperatorProvider.Instance.Current.Account;
            // An empty or null Id means a new plan; otherwise Id is parsed as an int and the
            // existing row is updated.
            if (model.Id.IsNullOrEmpty())//新增
            {
                chargePlan.CreateDate = DateTime.Now;
                chargePlan.CreateId = OperatorProvider.Instance.Current.Account;

                // Rejects a new plan when one already exists for the same car type, area type,
                // area and business id; Area must parse as an int here or the call throws.
                if (dll.GetChargePlanInfo(chargePlan.CarType.Value, chargePlan.AreaType.Value, int.Parse(chargePlan.Area), chargePlan.BusinessId.Value) == null)
                {
                    // The plan row is written first; its result is only checked after the
                    // time-band rows are written.
                    int iRes = dll.Insert(chargePlan);

                    //五次收費方案添加
                    string[] arrB = Btime.Split(',');
                    // Btime, Etime and PriceInfo are parallel comma lists indexed by position in
                    // Btime, so Etime and PriceInfo need at least as many entries or indexing
                    // throws.
                    string[] arrE = Etime.Split(',');
                    string[] arrP = PriceInfo.Split(',');
                    // Clears any existing time-band rows for the same key triple and area type
                    // before the new rows are added, so rows are replaced, not merged.
                    dll.Delete(chargePlan.AreaType.Value, chargePlan.Area,  chargePlan.CarType.Value, chargePlan.BusinessId.Value);
                    // Example: Btime "0,30," splits into "0", "30" and "", so only the first two
                    // positions can produce rows.
                    for (int i = 0; i < arrB.Length; i++)
                    {
                        // A position is skipped when either its begin or end is empty; the price
                        // list is not checked, and an empty price becomes 0.
                        if (arrE[i].ToString() != "" && arrB[i].ToString() != "")
                        {
                            Chargeplan obj = new Chargeplan();
                            obj.MID = chargePlan.MID;
                            obj.Area = chargePlan.Area;
                            obj.AreaType = chargePlan.AreaType;
                            obj.CarType = chargePlan.CarType;
                            obj.BusinessId = chargePlan.BusinessId;
                            // Begin and end are parsed as integers, so non-numeric entries throw.
                            obj.BeginTime = int.Parse(arrB[i].ToString());
                            obj.EndTime= int.Parse(arrE[i].ToString());
                            // Each row carries the newly generated MID and the plan's key fields,
                            // tying it to the plan just saved.
                            obj.ChargePrice = Convert.ToDouble(arrP[i].ToString());
                            obj.CreateDate = DateTime.Now;
                            obj.CreateId = chargePlan.CreateId;
                            obj.UpdateDate = DateTime.Now;
                            obj.UpdateId = obj.CreateId;
                            dll.Insert(obj);
                        }
                    }

                    // Success is decided solely by the plan insert's result, not by the time-band
                    // rows.
                    if (iRes <= 0)
                    {
                        return Error("對不起，操作失敗。");
                    }
                    else
                    {
                        return Success("恭喜您，操作成功。");
                    }
                }else
                {
                    // Returned when a plan with the same key already exists.
                    return Error("對不起，操作失敗。");
                }
            }
            else//修改
            {
                // Updates the plan row matched by the posted Id.
                chargePlan.Id = int.Parse(model.Id);
                // List is reassigned by the Delete call that follows, so the final success test
                // uses the count of deleted time-band rows.
                int List = dll.Update(chargePlan);
                //五次收費方案添加
                List = dll.Delete(chargePlan.AreaType.Value, chargePlan.Area, chargePlan.CarType.Value, chargePlan.BusinessId.Value);//先刪除，再添加
                // Same parsing as the insert branch: positions in Btime drive the loop and the
                // other two lists must be at least as long.
                string[] arrB = Btime.Split(',');
                string[] arrE = Etime.Split(',');
                string[] arrP = PriceInfo.Split(',');
                // Rows are re-created in the order they were posted, each stamped with the current
                // time.
                for (int i = 0; i < arrB.Length; i++)
                {
                    if (arrE[i].ToString() != "" && arrB[i].ToString() != "")
                    {
                        Chargeplan obj = new Chargeplan();
                        obj.MID = chargePlan.MID;
                        obj.Area = chargePlan.Area;
                        obj.AreaType = chargePlan.AreaType;
                        obj.CarType = chargePlan.CarType;
                        obj.BusinessId = chargePlan.BusinessId;
                        obj.BeginTime = int.Parse(arrB[i].ToString());
                        obj.EndTime = int.Parse(arrE[i].ToString());
                        obj.ChargePrice = Convert.ToDouble(arrP[i].ToString());
                        obj.CreateDate = DateTime.Now;
                        obj.CreateId = chargePlan.CreateId;
                        obj.UpdateDate = DateTime.Now;
                        obj.UpdateId = obj.CreateId;
                        dll.Insert(obj);
                    }
                }

                // With no existing time-band rows for the key, Delete can return 0, which leads to
                // the failure message even though the plan was updated and rows re-added.
                if (List <= 0)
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
        /// 四收費方案修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="iSUsuallyHoliday"></param>
        /// <param name="checkUsuallyWeek"></param>
        /// <param name="checkHolidayWeek"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult FForm(ChargeUsuallyHoliday model, string iSUsuallyHoliday, string checkUsuallyWeek, string checkHolidayWeek)
        {
            // Builds the plan header for the weekday/holiday plan kind, together with a
            // UsuallyHoliday header and six interval rules, all sharing one newly generated MID.
            ChargePlanInfo chargePlan = new ChargePlanInfo();
            // Same MID derivation as TForm; the header and rules below copy this value, so an edit
            // writes them under a new MID.
            chargePlan.MID = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
            chargePlan.AreaType = int.Parse(model.AreaType);
            chargePlan.BusinessId = int.Parse(model.BusinessId);
            chargePlan.Area = model.Area;
            chargePlan.CarType = int.Parse(model.CarType);
            chargePlan.DayNightDifferent = 0;
            chargePlan.DayStart = "00:00";
            chargePlan.NightStart = "00:00";
            // RateName and RateGrade are only stored by this plan kind; RateGrade must parse as an
            // int.
            chargePlan.RateName = model.RateName;
            chargePlan.RateGrade = int.Parse(model.RateGrade);
            //停用，没有字段对应，不用字段
            chargePlan.DayType = 0;
            chargePlan.DayPrice = 0;
            chargePlan.DayUnit = 0;
            chargePlan.HDayPrice = 0;
            chargePlan.HDayUnit = 0;
            chargePlan.NDayPrice = 0;
            // Weekday free time and maximum fee fill the plan's day fields; an empty string is
            // treated as "0", but null is not handled by this check.
            chargePlan.DayFreeTime = int.Parse(model.UsuallyFreeTime==""?"0": model.UsuallyFreeTime);
            chargePlan.DayMaxCost = Convert.ToDouble(model.UsuallyMaxMoney==""?"0": model.UsuallyMaxMoney);
            //停用，没有字段对应，不用字段
            chargePlan.NightType = 0;
            chargePlan.NightPrice = 0;
            chargePlan.NightUnit = 0;
            chargePlan.HNightPrice = 0;
            chargePlan.HNightUnit = 0;
            chargePlan.NNightPrice = 0;
            chargePlan.NightFreeTime = 0;
            chargePlan.NightMaxCost = 0;

            chargePlan.TimeRound = int.Parse(model.TimeRound);
            chargePlan.ChangeRound = int.Parse(model.ChangeRound);
            chargePlan.DivisonType = 0;
            chargePlan.Unit = Convert.ToDouble(model.Unit);
            chargePlan.MaxTime = 0;
            // MaxMoney duplicates DayMaxCost, which already came from the weekday maximum.
            chargePlan.MaxMoney = Convert.ToDouble(chargePlan.DayMaxCost);

            //停用，没有字段对应，不用字段
            chargePlan.WrongPeak = 0;
            // Week selection for this kind is stored on the UsuallyHoliday header instead of the
            // plan, so the plan's week fields are emptied.
            chargePlan.WeekInfo = string.Empty;
            chargePlan.WFreeDate = "";
            chargePlan.Wtime = string.Empty;

            chargePlan.IsCharge = 0;
            chargePlan.State = int.Parse(model.State);

            // BeginTime is taken from the form; Convert.ToDateTime turns a null string into
            // DateTime.MinValue.
            chargePlan.BeginTime =Convert.ToDateTime( model.BeginTime);
            // A missing end time defaults to ten years from now; an empty string is not null and
            // is passed to Convert.ToDateTime.
            chargePlan.EndTime = model.EndTime == null ? DateTime.Now.AddYears(10): Convert.ToDateTime(model.EndTime);

            chargePlan.UpdateDate = DateTime.Now;
            chargePlan.UpdateId = OperatorProvider.Instance.Current.Account;

            // The header copies the plan's key fields and MID so it can later be found by MID, as
            // GetFForm and Delete do.
            UsuallyHoliday usual = new UsuallyHoliday();
            usual.MID = chargePlan.MID;
            usual.Area = chargePlan.Area;
            usual.AreaType = chargePlan.AreaType;
            usual.CarType = chargePlan.CarType;
            usual.BusinessId = chargePlan.BusinessId;
            // The three split-rule values must be numeric; an empty string here throws.
            usual.UHReckonSplitRule = int.Parse(model.UHReckonSplitRule);
            usual.UsuallyHeadSplitRule = int.Parse(model.UsuallyHeadSplitRule);
            usual.HolidHeadSplitRule = int.Parse(model.HolidHeadSplitRule);
            usual.ISUsuallyHoliday =int.Parse(iSUsuallyHoliday);
            // The weekday list is converted after dropping its final character; a null value
            // passes this check and then throws at Substring.
            if (checkUsuallyWeek != string.Empty)
            {
                usual.UsuallyWeekInfo = ConfigComon.GetWeekEnglisInfo(checkUsuallyWeek.Substring(0, checkUsuallyWeek.Length - 1));
            }
            // The holiday week list is only stored in mode "2"; in any other mode HolidayWeekInfo
            // keeps its default.
            if (checkHolidayWeek != string.Empty && iSUsuallyHoliday== "2")
            {
                usual.HolidayWeekInfo = ConfigComon.GetWeekEnglisInfo(checkHolidayWeek.Substring(0, checkHolidayWeek.Length - 1));
            }
            usual.UsuallyFreeTime = int.Parse(model.UsuallyFreeTime == "" ? "0" : model.UsuallyFreeTime);
            usual.UsuallyMaxMoney = Convert.ToDouble(model.UsuallyMaxMoney == "" ? "0" : model.UsuallyMaxMoney);
            usual.UsuallyDivisonType = int.Parse(model.UsuallyDivisonType);
            usual.HolidayFreeTime = int.Parse(model.HolidayFreeTime == "" ? "0" : model.HolidayFreeTime);
            usual.HolidayMaxMoney = Convert.ToDouble(model.HolidayMaxMoney == "" ? "0" : model.HolidayMaxMoney);
            usual.HolidayDivisonType = int.Parse(model.HolidayDivisonType);
            // Null dates become empty strings; holiday dates are only kept in mode 2, matching how
            // GetFForm reads them back.
            usual.UsuallyDate = model.UsuallyDate == null ? "" : model.UsuallyDate;
            // Compares the parsed int, equivalent to the string test above for inputs like "2".
            if (usual.ISUsuallyHoliday==2)
            {
                usual.HolidayDate = model.HolidayDate == null ? "" : model.HolidayDate;
            }
            // BillingStandard is always 1 for plans saved here.
            usual.BillingStandard = 1;

            // Exactly six rules are always built, three weekday (flag 1) then three holiday (flag
            // 2), even when their intervals are "-1"; GetFForm relies on this order to fill slots.
            List <UsuallyHolidayRule> rulelist = new List<UsuallyHolidayRule>();
            UsuallyHolidayRule rule1 = new UsuallyHolidayRule();
            rule1.MID = chargePlan.MID;
            rule1.UsuallyHoliday = 1;
            rule1.BTimeInterval = model.UsuallyBTimeIntervalOne;
            rule1.ETimeInterval = model.UsuallyETimeIntervalOne;
            // "-1" marks an unused interval; in that case Transsky is not assigned and keeps its
            // default.
            if (model.UsuallyBTimeIntervalOne != "-1" && model.UsuallyETimeIntervalOne != "-1")
            {
                rule1.Transsky = 1;
                // Both times are parsed with today's date, so only the time of day matters: 08:00
                // to 20:00 gives 1, while 22:00 to 06:00, or equal times, gives 2.
                if (Convert.ToDateTime(model.UsuallyBTimeIntervalOne) < Convert.ToDateTime(model.UsuallyETimeIntervalOne))
                {
                    rule1.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.UsuallyBTimeIntervalOne) >= Convert.ToDateTime(model.UsuallyETimeIntervalOne))
                {
                    rule1.Transsky = 2;
                }
            }
            // DayType is fixed at 2, and NDayPrice and DayFreeTime are zeroed for every rule; only
            // prices, units and the cap come from the form.
            rule1.DayType = 2;
            rule1.DayPrice = Convert.ToDouble(model.UsuallyDayPriceOne==""?"0": model.UsuallyDayPriceOne);
            rule1.DayUnit = int.Parse(model.UsuallyDayUnitOne == "" ? "0" : model.UsuallyDayUnitOne);
            rule1.HDayPrice = Convert.ToDouble(model.UsuallyHDayPriceOne == "" ? "0" : model.UsuallyHDayPriceOne);
            rule1.HDayUnit = int.Parse(model.UsuallyHDayUnitOne == "" ? "0" : model.UsuallyHDayUnitOne);
            rule1.NDayPrice = 0;
            rule1.DayFreeTime = 0;
            rule1.DayMaxCost = Convert.ToDouble(model.UsuallyDayMaxCostOne == "" ? "0" : model.UsuallyDayMaxCostOne);
            // The remaining five rules repeat this pattern with their own form fields; only the
            // flag and the field suffix differ.
            rulelist.Add(rule1);

            // Second weekday rule, filled from the Two-suffixed weekday fields.
            UsuallyHolidayRule rule2 = new UsuallyHolidayRule();
            rule2.MID = chargePlan.MID;
            rule2.UsuallyHoliday = 1;
            rule2.BTimeInterval = model.UsuallyBTimeIntervalTwo;
            rule2.ETimeInterval = model.UsuallyETimeIntervalTwo;
            if (model.UsuallyBTimeIntervalTwo != "-1" && model.UsuallyETimeIntervalTwo != "-1")
            {
                rule2.Transsky = 1;
                if (Convert.ToDateTime(model.UsuallyBTimeIntervalTwo) < Convert.ToDateTime(model.UsuallyETimeIntervalTwo))
                {
                    rule2.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.UsuallyBTimeIntervalTwo) >= Convert.ToDateTime(model.UsuallyETimeIntervalTwo))
                {
                    rule2.Transsky = 2;
                }
            }
            rule2.DayType = 2;
            rule2.DayPrice = Convert.ToDouble(model.UsuallyDayPriceTwo == "" ? "0" : model.UsuallyDayPriceTwo);
            rule2.DayUnit = int.Parse(model.UsuallyDayUnitTwo == "" ? "0" : model.UsuallyDayUnitTwo);
            rule2.HDayPrice = Convert.ToDouble(model.UsuallyHDayPriceTwo == "" ? "0" : model.UsuallyHDayPriceTwo);
            rule2.HDayUnit = int.Parse(model.UsuallyHDayUnitTwo == "" ? "0" : model.UsuallyHDayUnitTwo);
            rule2.NDayPrice = 0;
            rule2.DayFreeTime = 0;
            rule2.DayMaxCost = Convert.ToDouble(model.UsuallyDayMaxCostTwo == "" ? "0" : model.UsuallyDayMaxCostTwo);
            rulelist.Add(rule2);

            UsuallyHolidayRule rule3 = new UsuallyHolidayRule();
            rule3.MID = chargePlan.MID;
            rule3.UsuallyHoliday = 1;
            rule3.BTimeInterval = model.UsuallyBTimeIntervalThree;
            rule3.ETimeInterval = model.UsuallyETimeIntervalThree;
            if (model.UsuallyBTimeIntervalThree != "-1" && model.UsuallyETimeIntervalThree != "-1")
            {
                rule3.Transsky = 1;
                if (Convert.ToDateTime(model.UsuallyBTimeIntervalThree) < Convert.ToDateTime(model.UsuallyETimeIntervalThree))
                {
                    rule3.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.UsuallyBTimeIntervalThree) >= Convert.ToDateTime(model.UsuallyETimeIntervalThree))
                {
                    rule3.Transsky = 2;
                }
            }
            rule3.DayType = 2;
            rule3.DayPrice = Convert.ToDouble(model.UsuallyDayPriceThree == "" ? "0" : model.UsuallyDayPriceThree);
            rule3.DayUnit = int.Parse(model.UsuallyDayUnitThree == "" ? "0" : model.UsuallyDayUnitThree);
            rule3.HDayPrice = Convert.ToDouble(model.UsuallyHDayPriceThree == "" ? "0" : model.UsuallyHDayPriceThree);
            rule3.HDayUnit = int.Parse(model.UsuallyHDayUnitThree == "" ? "0" : model.UsuallyHDayUnitThree);
            rule3.NDayPrice = 0;
            rule3.DayFreeTime = 0;
            rule3.DayMaxCost = Convert.ToDouble(model.UsuallyDayMaxCostThree == "" ? "0" : model.UsuallyDayMaxCostThree);
            rulelist.Add(rule3);

            // First holiday rule: flag 2, filled from the Holiday-prefixed fields, with the same
            // interval test.
            UsuallyHolidayRule rule4 = new UsuallyHolidayRule();
            rule4.MID = chargePlan.MID;
            rule4.UsuallyHoliday = 2;
            rule4.BTimeInterval = model.HolidayBTimeIntervalOne;
            rule4.ETimeInterval = model.HolidayETimeIntervalOne;
            if (model.HolidayBTimeIntervalOne != "-1" && model.HolidayETimeIntervalOne != "-1")
            {
                rule4.Transsky = 1;
                if (Convert.ToDateTime(model.HolidayBTimeIntervalOne) < Convert.ToDateTime(model.HolidayETimeIntervalOne))
                {
                    rule4.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.HolidayBTimeIntervalOne) >= Convert.ToDateTime(model.HolidayETimeIntervalOne))
                {
                    rule4.Transsky = 2;
                }
            }
            rule4.DayType = 2;
            rule4.DayPrice = Convert.ToDouble(model.HolidayDayPriceOne == "" ? "0" : model.HolidayDayPriceOne);
            rule4.DayUnit = int.Parse(model.HolidayDayUnitOne == "" ? "0" : model.HolidayDayUnitOne);
            rule4.HDayPrice = Convert.ToDouble(model.HolidayHDayPriceOne == "" ? "0" : model.HolidayHDayPriceOne);
            rule4.HDayUnit = int.Parse(model.HolidayHDayUnitOne == "" ? "0" : model.HolidayHDayUnitOne);
            rule4.NDayPrice = 0;
            rule4.DayFreeTime = 0;
            rule4.DayMaxCost = Convert.ToDouble(model.HolidayDayMaxCostOne == "" ? "0" : model.HolidayDayMaxCostOne);
            rulelist.Add(rule4);

            UsuallyHolidayRule rule5 = new UsuallyHolidayRule();
            rule5.MID = chargePlan.MID;
            rule5.UsuallyHoliday = 2;
            rule5.BTimeInterval = model.HolidayBTimeIntervalTwo;
            rule5.ETimeInterval = model.HolidayETimeIntervalTwo;
            if (model.HolidayBTimeIntervalTwo != "-1" && model.HolidayETimeIntervalTwo != "-1")
            {
                rule5.Transsky = 1;
                if (Convert.ToDateTime(model.HolidayBTimeIntervalTwo) < Convert.ToDateTime(model.HolidayETimeIntervalTwo))
                {
                    rule5.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.HolidayBTimeIntervalTwo) >= Convert.ToDateTime(model.HolidayETimeIntervalTwo))
                {
                    rule5.Transsky = 2;
                }
            }
            rule5.DayType = 2;
            rule5.DayPrice = Convert.ToDouble(model.HolidayDayPriceTwo == "" ? "0" : model.HolidayDayPriceTwo);
            rule5.DayUnit = int.Parse(model.HolidayDayUnitTwo == "" ? "0" : model.HolidayDayUnitTwo);
            rule5.HDayPrice = Convert.ToDouble(model.HolidayHDayPriceTwo == "" ? "0" : model.HolidayHDayPriceTwo);
            rule5.HDayUnit = int.Parse(model.HolidayHDayUnitTwo == "" ? "0" : model.HolidayHDayUnitTwo);
            rule5.NDayPrice = 0;
            rule5.DayFreeTime = 0;
            rule5.DayMaxCost = Convert.ToDouble(model.HolidayDayMaxCostTwo == "" ? "0" : model.HolidayDayMaxCostTwo);
            rulelist.Add(rule5);

            UsuallyHolidayRule rule6 = new UsuallyHolidayRule();
            rule6.MID = chargePlan.MID;
            rule6.UsuallyHoliday = 2;
            rule6.BTimeInterval = model.HolidayBTimeIntervalThree;
            rule6.ETimeInterval = model.HolidayETimeIntervalThree;
            if (model.HolidayBTimeIntervalThree != "-1" && model.HolidayETimeIntervalThree != "-1")
            {
                rule6.Transsky = 1;
                if (Convert.ToDateTime(model.HolidayBTimeIntervalThree) < Convert.ToDateTime(model.HolidayETimeIntervalThree))
                {
                    rule6.Transsky = 1;
                }
                else if (Convert.ToDateTime(model.HolidayBTimeIntervalThree) >= Convert.ToDateTime(model.HolidayETimeIntervalThree))
                {
                    rule6.Transsky = 2;
                }
            }
            rule6.DayType = 2;
            rule6.DayPrice = Convert.ToDouble(model.HolidayDayPriceThree == "" ? "0" : model.HolidayDayPriceThree);
            rule6.DayUnit = int.Parse(model.HolidayDayUnitThree == "" ? "0" : model.HolidayDayUnitThree);
            rule6.HDayPrice = Convert.ToDouble(model.HolidayHDayPriceThree == "" ? "0" : model.HolidayHDayPriceThree);
            rule6.HDayUnit = int.Parse(model.HolidayHDayUnitThree == "" ? "0" : model.HolidayHDayUnitThree);
            rule6.NDayPrice = 0;
            rule6.DayFreeTime = 0;
            rule6.DayMaxCost = Convert.ToDouble(model.HolidayDayMaxCostThree == "" ? "0" : model.HolidayDayMaxCostThree);
            rulelist.Add(rule6);

            // New plan: plan, header and rules are passed together to a single insert call; no
            // duplicate-key check is made on this path.
            if (model.Id.IsNullOrEmpty())//新增
            {
                chargePlan.CreateDate = DateTime.Now;
                chargePlan.CreateId = OperatorProvider.Instance.Current.Account;
                // The returned count decides success; what counts as success across the three
                // records is determined inside the insert.
                int iRes = dll.Insert(usual, chargePlan, rulelist);
                if (iRes <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            else//修改
            {
                // Edit: the plan row is updated by Id, then the old header and rules, found by the
                // posted MId, are deleted and re-inserted.
                chargePlan.Id = int.Parse(model.Id);
                int List = dll.Update(chargePlan);
                // Deletes use the MId posted from the form, while the new records carry the MID
                // generated in this request.
                dll.DeleteUsuallyHoliday(model.MId);
                dll.DeleteUsuallyHolidayRule(model.MId);
                // Passing null for the plan inserts only the header and rules, since the plan row
                // was already updated above.
                int iRes = dll.Insert(usual,null, rulelist);
                if (iRes <= 0)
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
        /// 一收費方案修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="WrongPeaks"></param>
        /// <param name="checkDays"></param>
        /// <param name="checkWeek"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult Form(ChargePlanOne model, string WrongPeaks, string checkDays, string checkWeek)
        {

            // The posted model is logged as JSON before any parsing, so failed saves still leave a
            // record of the input.
            LogHelper.WriteLog("收費方案的修改:" + model.ToJson());
            ChargePlanInfo chargePlan = new ChargePlanInfo();
            // Same MID derivation as the other save actions; this plan kind has no dependent rows
            // keyed by it here.
            chargePlan.MID = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
            chargePlan.AreaType =int.Parse( model.AreaType);
            chargePlan.BusinessId =int.Parse(model.BusinessId);
            chargePlan.Area = model.Area;
            chargePlan.CarType = int.Parse(model.CarType);
            // Unlike TForm, all day pricing fields come from the form and every one must parse, so
            // an empty field throws.
            chargePlan.DayNightDifferent = int.Parse(model.DayNightDifferent);
            chargePlan.DayStart = "00:00";
            chargePlan.NightStart = "00:00";

            chargePlan.DayType = int.Parse(model.DayType);
            chargePlan.DayPrice = Convert.ToDouble(model.DayPrice);
            chargePlan.DayUnit = int.Parse(model.DayUnit);
            chargePlan.HDayPrice = Convert.ToDouble(model.HDayPrice);
            chargePlan.HDayUnit = int.Parse(model.HDayUnit);
            chargePlan.NDayPrice = Convert.ToDouble(model.NDayPrice);
            chargePlan.DayFreeTime = int.Parse(model.DayFreeTime);
            chargePlan.DayMaxCost = Convert.ToDouble(model.DayMaxCost);

            // Each night field is forced to "0" on the model before parsing, so night pricing is
            // always stored as zero whatever was posted.
            chargePlan.NightType = int.Parse(model.NightType="0");
            chargePlan.NightPrice = Convert.ToDouble(model.NightPrice="0");
            chargePlan.NightUnit = int.Parse(model.NightUnit="0");
            chargePlan.HNightPrice = Convert.ToDouble(model.HNightPrice="0");
            chargePlan.HNightUnit = int.Parse(model.HNightUnit="0");
            chargePlan.NNightPrice = Convert.ToDouble(model.NNightPrice="0");
            chargePlan.NightFreeTime = int.Parse(model.NightFreeTime="0");
            chargePlan.NightMaxCost = Convert.ToDouble(model.NightMaxCost="0");

            chargePlan.TimeRound = int.Parse(model.TimeRound);
            chargePlan.ChangeRound = int.Parse(model.ChangeRound);
            chargePlan.DivisonType = int.Parse(model.DivisonType);
            chargePlan.Unit = Convert.ToDouble(model.Unit);
            chargePlan.MaxTime = 0;
            // MaxMoney mirrors DayMaxCost, the value GetForm later returns as MaxMoney.
            chargePlan.MaxMoney = Convert.ToDouble(model.DayMaxCost);
            chargePlan.WrongPeak = int.Parse(WrongPeaks);
           
            // A null checkWeek passes this test and then throws at Substring; an empty one leaves
            // WeekInfo at its default.
            if (checkWeek != string.Empty)
            {
                chargePlan.WeekInfo = ConfigComon.GetWeekEnglisInfo(checkWeek.Substring(0,checkWeek.Length-1));
            }

            chargePlan.WFreeDate = "";
            // checkDays is stored as-is and returned by GetForm as CheckDataTime.
            chargePlan.Wtime = checkDays;
            chargePlan.IsCharge = 0;
            chargePlan.State = int.Parse(model.State);

            // As in TForm, each save resets the validity window to now through ten years ahead.
            chargePlan.BeginTime = DateTime.Now;
            chargePlan.EndTime = DateTime.Now.AddYears(10);

            chargePlan.UpdateDate = DateTime.Now;
            chargePlan.UpdateId = OperatorProvider.Instance.Current.Account;
            // Empty or null Id selects insert; anything else must parse as an int for the update.
            if (model.Id.IsNullOrEmpty())//新增
            {
                chargePlan.CreateDate= DateTime.Now;
                chargePlan.CreateId = OperatorProvider.Instance.Current.Account;

                // Same duplicate check as TForm: a second plan for the same car type, area type,
                // area and business id is refused.
                if (dll.GetChargePlanInfo(chargePlan.CarType.Value, chargePlan.AreaType.Value, int.Parse(chargePlan.Area), chargePlan.BusinessId.Value) == null)
                {
                    int iRes = dll.Insert(chargePlan);
                    if (iRes <= 0)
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
                    return Error("對不起，操作失敗。");
                }
            }
            else//修改
            {
                // No duplicate check on update, so changing the key fields of an existing plan is
                // not checked against other plans.
                chargePlan.Id = int.Parse(model.Id);
                int iRes= dll.Update(chargePlan);
                if (iRes <= 0)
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
        /// 獲取收費方案列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, int type)
        {
            // Filled by the logic call through the ref parameter with the total number of matches,
            // used as the page count.
            int totalRecord = 0;
            int _type = type; 

            // type is passed straight through as the list filter; pageIndex and pageSize come from
            // the caller unchanged.
            var list = dll.GetChargePlanInfoList(pageIndex, pageSize, ref totalRecord, _type);

            // Same envelope as GetChargePlanTwo, but listing ChargePlanInfo records instead of
            // time-band rows.
            var jsonData = new LayPadding<ChargePlanInfo>()
            {
                result = true,
                msg = "success",
                list = list,
                count = totalRecord
            };
            return Content(jsonData.ToJson());
        }

        /// <summary>
        /// 刪除收費方案
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // The plan must exist, since its key fields and MID are read to find dependent
            // records.
            ChargePlanInfo model = dll.Get(primaryKey);
            // Dependents are removed first: time-band rows by key triple and area type, then the
            // weekday/holiday header and rules by MID.
            dll.Delete(model.AreaType.Value, model.Area, model.CarType.Value, model.BusinessId.Value);
            dll.DeleteUsuallyHoliday(model.MID);//刪除平假日信息
            dll.DeleteUsuallyHolidayRule(model.MID);//刪除平假日的過度表
            // The plan row is deleted last and only its result is checked; failures of the earlier
            // deletes do not change the response.
            int iRes = dll.Delete(primaryKey);//刪除收費方案
            if (iRes <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            else
            {
                return Success("恭喜您，操作成功。");
            }
        }

        [HttpPost, AuthorizeChecked(false)]
        public ActionResult GetChargeSpecialData()
        {
            // Any exception from building or calling the cloud controller is caught and reported
            // as a failure message.
            try
            {
                CMSLogger.CreateCMSDebugLog("GetChargeSpecialData ---1 ", CMSLogLevel.INFO, CMSLogType.BizLogic, Generic.Enum.SolutionType.CarCharger, CMSGenericEventType.AppGenericEvent);

                // The other controller is created directly, outside the MVC pipeline, so it runs
                // without its own request context being set up by the framework.
                CloudInterfaceController iel = new CloudInterfaceController();

                CMSLogger.CreateCMSDebugLog("GetChargeSpecialData ---2 ", CMSLogLevel.INFO, CMSLogType.BizLogic, Generic.Enum.SolutionType.CarCharger, CMSGenericEventType.AppGenericEvent);
                // The action result returned by this call is discarded; only whether it throws
                // affects the response.
                iel.GetChargeSpecialData();

                CMSLogger.CreateCMSDebugLog("GetChargeSpecialData ---3 ", CMSLogLevel.INFO, CMSLogType.BizLogic, Generic.Enum.SolutionType.CarCharger, CMSGenericEventType.AppGenericEvent);
                return Success("恭喜您，操作成功。");
            }

            catch (Exception ex)
            {
                // The full exception text is logged, at INFO level like the progress markers
                // above.
                CMSLogger.CreateCMSDebugLog("GetChargeSpecialData error = " + ex.ToString(), CMSLogLevel.INFO, CMSLogType.BizLogic, Generic.Enum.SolutionType.CarCharger, CMSGenericEventType.AppGenericEvent);
                return Error("對不起，操作失敗。");
            }
        }


        #endregion


    }
}
