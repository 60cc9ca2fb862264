/*
 * Serves the Highways list of DownloadRecord rows with RecordType 1 as paged JSON. The POST Index
 * builds a SQL WHERE clause from the plate and time inputs, stores it in
 * Session["StaggerSearcher"] and passes it to DownloadRecordLogic, which returns one page and the
 * total count.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.Highways.Controllers
{
    /// <summary>
    /// 车辆逃费信息
    /// </summary>
    [LoginChecked]
    public class StaggerController : WebUI.Controllers.BaseController
    {
        #region 参数定义

        DownloadRecordLogic dll;
        #endregion
        #region 视图
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        public StaggerController()
        {
            dll = new DownloadRecordLogic();
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string PlateNo, string Btime, string Etime)
        {
            Session["StaggerSearcher"] = null;
            int totalsize = 0;   
            StringBuilder sb = new StringBuilder();
            // Every search is limited to RecordType=1, which also lets each later filter start
            // with " and".
            sb.Append(" RecordType=1");
            if (PlateNo != string.Empty)
            {
                sb.Append(string.Format(" and PlateId like '%{0}%'", SqlValue(PlateNo)));
            }
            // Btime and Etime select records whose span overlaps the range: EndTime at or after
            // Btime and BeginTime before Etime. For example, a range from 10:00 to 12:00 matches a
            // record running from 09:00 to 10:30, but not one that ends at 09:59.
            if (Btime != string.Empty)
            {
                sb.Append(string.Format(" and EndTime>='{0}'", SqlValue(Btime)));
            }
            // Etime is also skipped when it is null, whereas PlateNo and Btime are skipped only
            // when they equal the empty string.
            if (!string.IsNullOrEmpty(Etime))
            {
                sb.Append(string.Format(" and BeginTime<'{0}'", SqlValue(Etime)));
            }
            Session["StaggerSearcher"] = sb.ToString();
            List<DownloadRecord> reservationList = dll.GetList(pageIndex, pageSize, ref totalsize, sb.ToString());
            LayPadding<DownloadRecord> layPadding = new LayPadding<DownloadRecord>
            {
                result = true,
                msg = "success",
                list = reservationList,
                count = totalsize
            };
            return Content(JsonHelper.ToJson(layPadding));
        }

        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; e.g. A'B
        /// becomes A''B, and null stays null.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
