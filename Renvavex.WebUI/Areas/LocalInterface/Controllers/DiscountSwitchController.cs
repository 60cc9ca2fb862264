/*
 * Turns discounts on or off by weekday for the OptimalFree entries marked for automatic switching.
 * It reads every entry, compares the current local weekday with each entry's AvailableDay list,
 * flips State between 1 (active on an allowed day) and 2 (inactive on other days), and saves only
 * the entries it changed. Progress and errors go both to the plain log and to the CMS debug log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Logic.Pbusiness;
using Renvavex.Entity.Pbusiness;
using Renvavex.CMS;
using Renvavex.Generic.Enum.CMS;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class DiscountSwitchController : ApiController
    {

        private OptimalFreeLogic discountLogic;

        public DiscountSwitchController()
        {
            discountLogic = new OptimalFreeLogic();
        }

        /// <summary>
        /// Meant to be called periodically: it is idempotent within a day, because an entry already
        /// in the right state is not added to the update list.
        /// </summary>
        [HttpGet]
        public object SwitchDiscountConfig()
        {
            try
            {
                List<OptimalFree> listDiscount = discountLogic.GetList();

                DateTime dateTime = DateTime.Now;
                DayOfWeek week = dateTime.DayOfWeek;
                // DayOfWeek casts to 0 for Sunday through 6 for Saturday, so AvailableDay must use
                // the same numbering.
                int weekNumber = (int)week;
                LogHelper.WriteLog(string.Format("SwitchDiscountConfig => {0}, int => {1}", week, weekNumber));
                CMSLogger.CreateCMSDebugLog(string.Format("SwitchDiscountConfig => {0}, int => {1}", week, weekNumber), CMSLogLevel.Debug, CMSLogType.Generic, Generic.Enum.SolutionType.InduLock, CMSGenericEventType.DebugLog);

                
                

                List<OptimalFree> listDiscountUpdate = new List<OptimalFree>();
                foreach (var item in listDiscount)
                {
                    // Only entries with AutoSwitchDiscountType 1 take part; all others keep their
                    // State untouched.
                    if (item.AutoSwitchDiscountType == 1) {
                        string[] aryDay = new string[] { };
                        if (item.AvailableDay != null)
                        {
                            // Spaces are removed and the text is split on '/', so "1 / 3 / 5"
                            // becomes 1, 3 and 5 and the discount is active on Monday, Wednesday
                            // and Friday. Non-numeric parts are skipped, and a null AvailableDay
                            // yields no days, which deactivates the entry every day.
                            aryDay=item.AvailableDay.Replace(" ", "").Split('/');
                        }
                        List<int> aryIntDay = new List<int>();
                       
                        foreach(var d in aryDay)
                        {
                            int dayValue;
                            if (int.TryParse(d, out dayValue))
                            {
                                aryIntDay.Add(dayValue);
                            }
                        }

                        if (aryIntDay.Contains(weekNumber))
                        {
                            LogHelper.WriteLog(string.Format("折扣種類 {0} 今日為 {1} ，為可啟用日 ", item.Name, week));
                            CMSLogger.CreateCMSDebugLog(string.Format("折扣種類 {0} 今日為 {1} ，為可啟用日 ", item.Name, week), CMSLogLevel.Debug, CMSLogType.Generic, Generic.Enum.SolutionType.InduLock, CMSGenericEventType.DebugLog);
                            // An entry whose State is neither 1 nor 2 is left alone on both
                            // branches.
                            if (item.State == 2 )
                            {
                                item.State = 1;
                                listDiscountUpdate.Add(item);
                            }
                        }
                        else
                        {
                            if(item.State == 1)
                            {
                                LogHelper.WriteLog(string.Format("折扣種類 {0} 今日為 {1} ，為停用日 ", item.Name, week));
                                CMSLogger.CreateCMSDebugLog(string.Format("折扣種類 {0} 今日為 {1} ，為停用日 ", item.Name, week), CMSLogLevel.Debug, CMSLogType.Generic, Generic.Enum.SolutionType.InduLock, CMSGenericEventType.DebugLog);
                                item.State = 2;
                                listDiscountUpdate.Add(item);
                            }
                        }

                    }

                }

                // Each changed entry is saved with its own Update call, so an exception partway
                // through leaves the earlier entries saved and the later ones unsaved.
                if (listDiscount.Count > 0)
                {
                    foreach (var item in listDiscountUpdate)
                    {
                        discountLogic.Update(item);
                    }
                }
                return ApiResponseHelper.ToJson(new
                {
                    code = 200,
                    status = "success"
                });
            }
            catch (Exception ex)
            {
                // Any exception is logged in full and turned into a code 500 reply, so the
                // scheduler calling this sees a failure only through that code.
                LogHelper.WriteLog("AutoSwitchDiscount 錯誤 : " + ex.ToString());
                CMSLogger.CreateCMSDebugLog("AutoSwitchDiscount 錯誤 : " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Generic, Generic.Enum.SolutionType.InduLock, CMSGenericEventType.DebugLog);
                return ApiResponseHelper.ToJson(new
                {
                    code = 500,
                    status = "failed"
                });
            }
        }



    }
}
