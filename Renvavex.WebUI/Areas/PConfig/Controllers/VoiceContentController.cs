/*
 * Manages voice prompt settings. POST Index fetches a page of VoiceContent records and turns each
 * one into a VoiceContentOperate row, replacing the numeric codes with display labels. Form forces
 * two fields and then inserts or updates a record, and GetForm returns one raw record as JSON. The
 * three private lookups map code strings to labels and return an empty string for any code they do
 * not list, so an unlisted code shows as a blank cell until a case is added. Data access goes
 * through the VoiceContentLogic field that the constructor sets.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.PConfig.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    [LoginChecked(true)]
    public class VoiceContentController : BaseController
    {
        /// <summary>
        /// Public field filled by the constructor, so each controller instance has its own logic
        /// object.
        /// </summary>
        public VoiceContentLogic dll;
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        public VoiceContentController()
        {
            this.dll = new VoiceContentLogic();
        }

        [HttpPost, AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string keyWord)
        {
            int count = 0;
            List<VoiceContentOperate> _Lst_Result = new List<VoiceContentOperate>();
            List<VoiceContent> list = this.dll.GetList(pageIndex, pageSize, keyWord, out count);
            // An empty page skips the loop but still sends a successful envelope, with an empty
            // list and the count from GetList.
            if (list.Count > 0)
            {
                foreach (VoiceContent item in list)
                {
                    VoiceContentOperate _VoiceContent = new VoiceContentOperate
                    {
                        Vid = item.Vid,
                        Type = this.GetVoiceType(item.Type.ToString()),
                        VoiceType = this.GetVoice(item.VoiceType.ToString()),
                        Content = this.GetVoiceContent(item.Content.ToString()),
                        Combination = item.Combination,
                        IsPlate = ((item.IsPlate == 1) ? "播報" : "不播報")
                    };
                    _Lst_Result.Add(_VoiceContent);
                }
            }
            LayPadding<VoiceContentOperate> _result = new LayPadding<VoiceContentOperate>
            {
                result = true,
                msg = "success",
                list = _Lst_Result,
                count = (long)count
            };
            return base.Content(JsonHelper.ToJson(_result));
        }

        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            VoiceContent _VoiceContent = this.dll.Get(primaryKey);
            return base.Content(JsonHelper.ToJson(_VoiceContent));
        }

        [HttpPost, AuthorizeChecked(false), ValidateAntiForgeryToken]
        public ActionResult Form(VoiceContent mode)
        {
            // Every save clears Combination and sets Status to 1, so any posted values for them
            // are discarded, and an update also resets them on an existing record.
            mode.Combination = "";
            mode.Status = 1;
            // An empty Vid means insert, and anything else updates that record. A result of zero
            // or less is reported as failure.
            if (mode.Vid.IsNullOrEmpty())
            {
                if (this.dll.Insert(mode) <= 0)
                {
                    return this.Error("對不起，操作失敗。", null);
                }
                return this.Success("恭喜您，操作成功。", null);
            }
            else
            {
                if (this.dll.Update(mode) <= 0)
                {
                    return this.Error("對不起，操作失敗。", null);
                }
                return this.Success("恭喜您，操作成功。", null);
            }
        }
        /// <summary>
        /// Maps the codes "1" to "8" to passage and event labels. The match is exact, so "01" or "
        /// 1" returns an empty string.
        /// </summary>
        private string GetVoiceType(string ID)
        {
            string _Result = string.Empty;
            switch (ID)
            {
                case "1":
                    _Result = "入口月租車通過";
                    break;
                case "2":
                    _Result = "入口臨停車通過";
                    break;
                case "3":
                    _Result = "出口月租車通過";
                    break;
                case "4":
                    _Result = " 出口臨停車通過";
                    break;
                case "5":
                    _Result = "入口無牌車通過";
                    break;
                case "6":
                    _Result = "出口無牌車通過";
                    break;
                case "7":
                    _Result = "繳費完成以後";
                    break;
                case "8":
                    _Result = "共享車位已佔用";
                    break;
            }
            return _Result;
        }
        /// <summary>
        /// Maps the codes "1" to "11" to the kind of prompt. Unlisted codes return an empty string.
        /// </summary>
        private string GetVoice(string ID)
        {
            string _Result = string.Empty;
            switch (ID)
            {
                case "1":
                    _Result = "固定歡迎詞";
                    break;
                case "2":
                    _Result = "停車類型";
                    break;
                case "3":
                    _Result = "收費金額";
                    break;
                case "4":
                    _Result = "歡迎詞+車位已滿";
                    break;
                case "5":
                    _Result = "歡迎詞+黑名單";
                    break;
                case "6":
                    _Result = "歡迎詞+有無權限";
                    break;
                case "7":
                    _Result = "停車類型+是否過期";
                    break;
                case "8":
                    _Result = "收費金額+停車類型";
                    break;
                case "9":
                    _Result = "收費金額+停車時長";
                    break;
                case "10":
                    _Result = "歡迎詞+禁止通行";
                    break;
                case "11":
                    _Result = "停車類型+歡迎詞";
                    break;
            }
            return _Result;
        }
        /// <summary>
        /// Only six codes are listed: "1", "2", "39", "43", "95" and "99". Any other content code,
        /// such as "3", returns an empty string, so the grid shows a blank even though the record
        /// holds a value.
        /// </summary>
        private string GetVoiceContent(string ID)
        {
            string _Result = string.Empty;
            switch (ID)
            {
                case "1":
                    _Result = "歡迎光臨";
                    break;
                case "2":
                    _Result = "一路平安";
                    break;
                case "39":
                    _Result = "歡迎回家";
                    break;
                case "43":
                    _Result = "禁止通行";
                    break;
                case "95":
                    _Result = "一路順風";
                    break;
                case "99":
                    _Result = "出入平安";
                    break;
            }
            return _Result;
        }
    }
}
