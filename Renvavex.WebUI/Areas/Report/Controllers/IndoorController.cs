/*
 * Serves the indoor vehicle-record report as JSON for paged search, a single-record lookup and
 * export. The POST Index action builds a SQL filter string from its date and plate inputs and
 * pages through indoor records with it. It also stores that filter in the session under
 * "SearcherIndoor", so Export returns nothing unless Index has run earlier in the same session.
 * Every action resolves channel names by matching channel Ids against each record's entry and exit
 * numbers. Index and CIndex also prefix plate-image paths with the configured image URL before
 * wrapping the rows in an ExcelPadding response.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    using Renvavex.Utility.SettingOperator;
    using Renvavex.WebUI.Controllers;
    using Renvavex.WebUI.Filters;
    using System;

    [LoginChecked(true)]
    public class IndoorController : BaseController
    {
        /// <summary>
        /// Created in the constructor and shared by all actions: dll queries indoor records,
        /// channelLogic lists channels for name lookup, and bll fetches the exit record that CIndex
        /// starts from.
        /// </summary>
        IndoorRecordLogic dll;
        ChannelLogic channelLogic;
        InOutRecordLogic bll;
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        public IndoorController()
        {
            dll = new IndoorRecordLogic();
            channelLogic = new ChannelLogic();
            bll = new InOutRecordLogic();
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, and passes
        /// null through. For example, A1'2 becomes A1''2.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string Bintime
            , string Eintime, string Bouttime, string Eouttime, string plateNo)
        {
            Session["SearcherIndoor"] = null;

            int count = 0;

            // With no entry start, exit start or plate given, the search falls back to entries
            // from today onward. Supplying only an end time does not stop this default.
            if(string.IsNullOrEmpty(Bouttime) && string.IsNullOrEmpty(Bintime) && string.IsNullOrEmpty(plateNo))
            {
                Bintime = DateTime.Now.ToShortDateString();
            }
            StringBuilder parms = new StringBuilder();

            // Gives every optional condition a leading clause to follow, so each can start with "
            // and".
            parms.Append(" 1=1");

            if (!string.IsNullOrEmpty(Bintime)) {
                parms.Append(string.Format(" and InTime>='{0}'", EscapeSql(Bintime)));
            }
            if (!string.IsNullOrEmpty(Eintime))
            {
                parms.Append(string.Format(" and InTime<='{0}'", EscapeSql(Eintime)));
            }
            if (!string.IsNullOrEmpty(Bouttime))
            {
                parms.Append(string.Format(" and OutTime>='{0}'", EscapeSql(Bouttime)));
            }
            if (!string.IsNullOrEmpty(Eouttime))
            {
                parms.Append(string.Format(" and OutTime<='{0}'", EscapeSql(Eouttime)));
            }
            if(!string.IsNullOrEmpty(plateNo))
            {
                // Matches the plate anywhere in either plate column. For example, plateNo A1 adds
                // " and (InPlate like '%A1%' or OutPlate like '%A1%')".
                parms.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", EscapeSql(plateNo)));
            }
            
            Session["SearcherIndoor"] = parms.ToString();
            // Returns one page of rows and sets count to the total number of matches, which the
            // response reports for paging.
            List<IndoorRecord> list = dll.GetRecordList(page, limit, ref count, parms.ToString());

            List<IndoorRecord> result =new List<IndoorRecord>();

            if (list.Count>0)
            {
                var url = SettingHelper.GetImageUrl();
                List<Channel> channeList =channelLogic.GetList();
                foreach (IndoorRecord item in list)
                {
                    string inChannelName = string.Empty;
                    string outChannelName = string.Empty;
                    if(channeList.Count>0)
                    {
                        foreach (Channel channel in channeList)
                        {
                           
                            // The else-if means a channel that matches the entry number is not
                            // also tested against the exit number. When several channels match,
                            // the last one wins.
                            if (channel.Id==item.InNum.ToString())
                            {
                                inChannelName = channel.ChannelName;
                            }
                           else if (channel.Id == item.OutNum.ToString())
                            {
                                outChannelName = channel.ChannelName;
                            }

                        }
                    }
                    item.InChannelName = inChannelName;
                    item.OutChannelName = outChannelName;
                    if (!item.InPlateImg.IsNullOrEmpty())
                    {
                        // Turns the stored relative path into a full URL under the configured
                        // image base.
                        item.InPlateImg = url + item.InPlateImg;
                    }
                    // Only an image path that is exactly empty gets the exit image in its place,
                    // so the single InPlateImg field still shows a picture.
                    if (item.InPlateImg == string.Empty && !item.OutPlateImg.IsNullOrEmpty())
                    {
                        item.InPlateImg = url + item.OutPlateImg;
                    }
                    result.Add(item);
                }
            }
            ExcelPadding<IndoorRecord> padding = new ExcelPadding<IndoorRecord>()
            {
                msg = "success",
                data = result,
                count = count

            };
            return Content(JsonHelper.ToJson(padding));
        }

        [HttpPost]
        public ActionResult CIndex(string primaryKey)
        {
            List<IndoorRecord> result = new List<IndoorRecord>();
            // Starts from the exit record with this key and takes its plate and time window from
            // it.
            var outRecod = this.bll.GetOutRecord(primaryKey);
            // Searches for the entry matching that plate between the exit record's InTime and its
            // OutTime. If OutTime has no value, the window runs up to now. Times are formatted as
            // yyyy-MM-dd HH:mm:ss.
            var list = dll.GetInRecord(outRecod.InPlate, outRecod.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss"), !outRecod.OutTime.HasValue ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : outRecod.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            if (list!=null)
            {
                var url = SettingHelper.GetImageUrl();
                List<Channel> channeList = channelLogic.GetList();
                // GetInRecord yields a single record, so the result list has at most one item.
                IndoorRecord item = list;
                string inChannelName = string.Empty;
                string outChannelName = string.Empty;
                if (channeList.Count > 0)
                {
                    foreach (Channel channel in channeList)
                    {

                        if (channel.Id == item.InNum.ToString())
                        {
                            inChannelName = channel.ChannelName;
                        }
                        else if (channel.Id == item.OutNum.ToString())
                        {
                            outChannelName = channel.ChannelName;
                        }

                    }
                }
                item.InChannelName = inChannelName;
                item.OutChannelName = outChannelName;
                if (!item.InPlateImg.IsNullOrEmpty())
                {
                    item.InPlateImg = url + item.InPlateImg;
                }
                if (item.InPlateImg == string.Empty && !item.OutPlateImg.IsNullOrEmpty())
                {
                    item.InPlateImg = url + item.OutPlateImg;
                }
                result.Add(item);

            }
            ExcelPadding<IndoorRecord> padding = new ExcelPadding<IndoorRecord>()
            {
                msg = "success",
                data = result,
                count = result.Count
            };
            return Content(JsonHelper.ToJson(padding));
        }
        [HttpGet]
        public ActionResult Export()
        {
            try
            {
                if (Session["SearcherIndoor"] != null)
                {
                    // Reuses the exact filter from the last Index search, but fetches all matching
                    // rows instead of one page.
                    string where = Session["SearcherIndoor"].ToString();
                  
                   List<IndoorRecord> listRecord = dll.GetRecordList(where.ToString());
                    if (listRecord.Count > 0)
                    {
                        List<IndoorRecord> result = new List<IndoorRecord>();
                        List<Channel> channeList = channelLogic.GetList();
                        // Only channel names are filled in here. Image paths are left unprefixed,
                        // unlike the other two actions.
                        foreach (IndoorRecord item in listRecord)
                        {
                            string inChannelName = string.Empty;
                            string outChannelName = string.Empty;
                            if (channeList.Count > 0)
                            {
                                foreach (Channel channel in channeList)
                                {

                                    if (channel.Id == item.InNum.ToString())
                                    {
                                        inChannelName = channel.ChannelName;
                                    }
                                    else if (channel.Id == item.OutNum.ToString())
                                    {
                                        outChannelName = channel.ChannelName;
                                    }

                                }
                            }
                            item.InChannelName = inChannelName;
                            item.OutChannelName = outChannelName;
                            result.Add(item);
                        }
                        ExcelPadding<IndoorRecord> padding = new ExcelPadding<IndoorRecord>()
                        {
                            code = 0,
                            msg = "success",
                            data = result,
                            count = result.Count
                        };
                        return Content(JsonHelper.ToJson(padding));

                    }
                    else
                    {
                        // With no matching rows, a plain success message is returned instead of an
                        // empty data payload.
                        return Success("恭喜您，操作成功。");
                    }
                }
                else
                {
                    // Reached when Index has not stored a filter in this session.
                    return Success("恭喜您，操作成功。");
                }

            }
            catch (Exception)
            {
                // Any exception during the query or name lookup becomes a generic error response.
                return Error("對不起，操作失敗。");
            }
        }
    }
}
