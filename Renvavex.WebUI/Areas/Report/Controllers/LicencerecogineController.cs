/*
 * Serves licence-plate recognition reports: a paged, filtered list of recognition records and a
 * per-day count summary, both returned as JSON text. Each POST action turns its form fields into a
 * SQL WHERE fragment that starts with " 1=1" and passes it to the record logic object created in
 * the constructor. The listing copies each returned row into a new record and prefixes image paths
 * with the configured image base URL. The summary takes a DataTable from the logic object and
 * replaces each row's channel id with a name from the channel logic.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    [LoginChecked(true)]
    public class LicencerecogineController : BaseController
    {
        /// <summary>
        /// Shared by both POST actions: List serves the paged listing and Traffic serves the day
        /// summary.
        /// </summary>
        private LicencerecogineRecordLogic dll;
        private ChannelLogic channelLogic;      
        public LicencerecogineController()
        {
            dll = new LicencerecogineRecordLogic();
            channelLogic = new ChannelLogic();            
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; null comes back as null. Numeric filters skip this because they are
        /// parsed with int.TryParse and written as integers.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [HttpGet]
        public ActionResult FImg()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }


        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string PlateNo, string Btime, string Etime, string Channel, string ChannelType, string Credibility)
        {
            // Only an empty string counts as a missing bound; if either bound is empty, the GET
            // view is returned instead of JSON.
            if (Btime != string.Empty && Etime != string.Empty)
            {
                int totalCount = 0;
                int channelId;
                int channelTypeId;
                StringBuilder strWhere = new StringBuilder();
                // " 1=1" lets every later condition begin with " and", whichever filters are
                // present.
                strWhere.Append(" 1=1");
                if (Btime != string.Empty)
                    strWhere.Append(string.Format(" and RecognizeTime>='{0}'", EscapeSql(Btime)));
                if (Etime != string.Empty)
                    strWhere.Append(string.Format(" and RecognizeTime<='{0}'", EscapeSql(Etime)));
                if (PlateNo != string.Empty)
                    strWhere.Append(string.Format(" and PlateNo like '%{0}%'", EscapeSql(PlateNo)));
                // "0" and "" both mean all channels, and a non-numeric value adds no condition
                // because TryParse fails.
                if (Channel != "0" && Channel != "" && int.TryParse(Channel, out channelId))
                    strWhere.Append(string.Format(" and Channel={0}", channelId));
                // This fragment qualifies the column with alias A, while DaySummary writes a bare
                // InOutType; the two fragments go to different logic methods, List and Traffic.
                if (ChannelType != "0" && int.TryParse(ChannelType, out channelTypeId))
                    strWhere.Append(string.Format(" and A.InOutType={0}", channelTypeId));
                // Buckets: "1" means exactly 100, "2" means [90,100), "3" means [80,90), "4" means
                // [70,80) and "5" means below 70, so a score of 85 matches only "3". Any other
                // value adds no condition.
                if (Credibility != "0")
                {
                    if (Credibility == "1")
                        strWhere.Append(string.Format(" and Credibility=100"));
                    if (Credibility == "2")
                        strWhere.Append(string.Format("  and Credibility<100 and Credibility>=90"));
                    if (Credibility == "3")
                        strWhere.Append(string.Format("  and Credibility<90 and Credibility>=80"));
                    if (Credibility == "4")
                        strWhere.Append(string.Format("  and Credibility<80 and Credibility>=70"));
                    if (Credibility == "5")
                        strWhere.Append(string.Format("  and Credibility<70"));
                }
                // The total is filled through the out parameter and sent as count next to the
                // current page of rows.
                List<LicencerecogineRecord> loglist = dll.List(pageIndex, pageSize, out totalCount, strWhere.ToString());
                List<LicencerecogineRecord> data = new List<LicencerecogineRecord>();

                if (loglist.Count > 0)
                {
                    // The base URL is read once per request, and only when there is at least one
                    // row.
                    string ipadd = Renvavex.Utility.SettingOperator.SettingHelper.GetImageUrl();

                    foreach (LicencerecogineRecord record in loglist)
                    {
                        LicencerecogineRecord rd = new LicencerecogineRecord();
                        rd.Id = record.Id;
                        rd.PlateNo = record.PlateNo;
                        rd.RecognizeTime = record.RecognizeTime;
                        rd.RecognizeType = record.RecognizeType;
                        rd.ChannelName = record.ChannelName;
                        rd.Credibility = record.Credibility;
                        // A path is prefixed only when it is non-empty, e.g. base B and path
                        // p/1.jpg give Bp/1.jpg; an empty path leaves the new record's property
                        // unassigned.
                        if (record.PlateImg != string.Empty)
                        {
                            rd.PlateImg = ipadd + record.PlateImg;
                        }
                        if (record.CarImg != string.Empty)
                        {
                            rd.CarImg = ipadd + record.CarImg;
                        }
                        rd.PlateType = record.PlateType;
                        rd.InOutType = record.InOutType;
                        data.Add(rd);
                    }

                }
                // list holds only the current page, while count carries the total from List for
                // the client's pager.
                var defaultresult = new LayPadding<LicencerecogineRecord>
                {
                    result = true,
                    msg = "success",
                    list = data,
                    count = totalCount

                };
                return Content(defaultresult.ToJson());

            }
            else
                return View();
        }

        [HttpPost]
        public ActionResult DaySummary(string PlateNo, string Btime, string Etime, string Channels, string ChannelType, string Credibility)
        {
            // Starts empty so the branch with missing bounds still returns code 0, an empty data
            // list and count 0.
            List<LicencerecogineSummary> list = new List<LicencerecogineSummary>();
            if (Btime != string.Empty && Etime != string.Empty)
            {
                int channelId;
                int channelTypeId;
                StringBuilder strWhere = new StringBuilder();
                strWhere.Append(" 1=1");
                if (Btime != string.Empty)
                    strWhere.Append(string.Format(" and RecognizeTime>='{0}'", EscapeSql(Btime)));
                if (Etime != string.Empty)
                    strWhere.Append(string.Format(" and RecognizeTime<='{0}'", EscapeSql(Etime)));
                if (PlateNo != string.Empty)
                    strWhere.Append(string.Format(" and PlateNo like '%{0}%'", EscapeSql(PlateNo)));
                // Despite the plural name, this field is parsed as one channel id.
                if (Channels != "0" && Channels != "" && int.TryParse(Channels, out channelId))
                    strWhere.Append(string.Format(" and Channel={0}", channelId));
                if (ChannelType != "0" && int.TryParse(ChannelType, out channelTypeId))
                    strWhere.Append(string.Format(" and InOutType={0}", channelTypeId));
                if (Credibility != "0")
                {
                    if (Credibility == "1")
                        strWhere.Append(string.Format(" and Credibility=100"));
                    if (Credibility == "2")
                        strWhere.Append(string.Format("  and Credibility<100 and Credibility>=90"));
                    if (Credibility == "3")
                        strWhere.Append(string.Format("  and Credibility<90 and Credibility>=80"));
                    if (Credibility == "4")
                        strWhere.Append(string.Format("  and Credibility<80 and Credibility>=70"));
                    if (Credibility == "5")
                        strWhere.Append(string.Format("  and Credibility<70"));
                }
                // The loop below reads the Date, Num and Channel columns from this table.
                DataTable dt = dll.Traffic(strWhere.ToString());
                if (dt.Rows.Count > 0)
                {
                    // The channel list is loaded once per request, and only when the table has
                    // rows.
                    List<Channel> channels = channelLogic.GetList();
                    foreach (DataRow row in dt.Select())
                    {
                        LicencerecogineSummary model = new LicencerecogineSummary();
                        model.date = row["Date"].ToString();
                        // Num is parsed from its text form, so int.Parse throws if the column
                        // holds anything but an integer.
                        model.Num = int.Parse(row["Num"].ToString());
                        string name = string.Empty;
                        if (channels.Count > 0)
                        {
                            // The channel's Id is compared with the row's Channel value as text;
                            // the scan never breaks, so the last match wins, and if nothing
                            // matches the name stays empty.
                            foreach (Channel channel in channels)
                            {
                                if (channel.Id == row["Channel"].ToString())
                                {
                                    name = channel.ChannelName;
                                }
                            }
                        }
                        model.channelName = name;
                        list.Add(model);
                    }
                }
                // count is the number of summary rows built here; this summary has no paging.
                var defaultresult = new ExcelPadding<LicencerecogineSummary>
                {
                    code = 0,
                    msg = "success",
                    data = list,
                    count = list.Count,

                };
                return Content(defaultresult.ToJson());
            }
            else
            {
                var defaultresult = new ExcelPadding<LicencerecogineSummary>
                {
                    code = 0,
                    msg = "success",
                    data = list,
                    count = list.Count,

                };
                return Content(defaultresult.ToJson());
            }

        }
    }
}
