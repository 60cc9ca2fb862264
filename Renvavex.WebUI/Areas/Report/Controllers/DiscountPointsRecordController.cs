/*
 * Serves the discount-points report page. The GET action returns the view. The POST action returns
 * one page of top-up records as JSON in the ExcelPadding shape (msg, data, count). With no time
 * range it asks DiscountPointsTopUpLogic for a recent-records page; with a range it asks for the
 * matching records and their count. It logs the request parameters on the way.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Renvavex.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.Pbusiness; 


#endregion

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public class DiscountPointsRecordController : BaseController
    {
        readonly InOutRecordLogic _inOutRecordLogic=new InOutRecordLogic();
        /// <summary>
        /// Source of both record queries in the POST Index.
        /// </summary>
        DiscountPointsTopUpLogic _discountPointsTopUpLogic = new DiscountPointsTopUpLogic();
        ChannelLogic _channelLogic = new ChannelLogic();

        #region Index


        
        [HttpGet][AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();

        }

        [HttpPost]
        public ActionResult Index(int page, int limit,string Btime,string Etime)
        {

           

            string funName = "DiscountPointsRecord.Index";
            CMSLogger.CreateCMSDebugLog(
             string.Format($"{funName} page = {page} / limit = {limit}"),
                    CMSLogLevel.Debug, CMSLogType.Console, SolutionType.Renvavex, CMSGenericEventType.DebugInformation
                    );
            int total = 0;
            List<DiscountPointsRecord> list;
            // This branch runs only when both strings are exactly empty. A null value or a
            // one-sided range goes to the range query instead.
            if (Btime == "" && Etime == "")
            {
                 list = _discountPointsTopUpLogic.GetLastXRecords( 100,  page, limit);
                // Here count is taken from the rows actually returned rather than from an out
                // parameter, so it always equals the length of data.
                total=list.Count();
            }
            else
            {
                // total is filled by the logic call through the out parameter and is then logged
                // together with the range.
                list = _discountPointsTopUpLogic.GetTopUpRecords(Btime, Etime, out total, page, limit);
                CMSLogger.CreateCMSDebugLog(
                 string.Format($"start = {Btime}, end = {Etime}, total = {total}"),
                        CMSLogLevel.Debug, CMSLogType.Console, SolutionType.Renvavex, CMSGenericEventType.DebugInformation
                        );
            }
         
            
            List<Channel> laneConfigs = _channelLogic.GetListAll();
            ChannelLogic.LaneConfigListToMap(laneConfigs);
        
       
           
           

            ExcelPadding<DiscountPointsRecord> temp = new ExcelPadding<DiscountPointsRecord>
            {
                msg = "success",
                data = list,
                count = total
            };
           
            // The response object is serialized with JsonHelper and returned as raw content rather
            // than through a JsonResult.
            return Content(JsonHelper.ToJson(temp));


        }
        #endregion
    }
}
