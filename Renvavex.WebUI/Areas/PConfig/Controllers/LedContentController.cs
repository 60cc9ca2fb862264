/*
 * Serves the LED message configuration pages: the GET actions return views, the POST Form creates
 * or updates a Ledcontent record through the LedcontentLogic instance built in the constructor,
 * and GetForm returns one record as JSON. The POST Index reads one page of records through the
 * logic layer and turns each row into a LedContentOperate. In that row, numeric codes are replaced
 * with display labels by GetLedType and GetLendContentType, and each of the four content slots is
 * rendered as preview text by GetLendContent. Results go back to the page as JSON, either in a
 * LayPadding envelope or through the base controller's Success and Error helpers.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.PConfig.Models;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    /// <summary>
    /// LED內容設定
    /// </summary>
    [LoginChecked(true)]
    public class LedContentController : WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Created by the constructor for each controller instance; every action reads and writes
        /// through this one object.
        /// </summary>
        public LedcontentLogic ledcontentLogic;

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
        public LedContentController()
        {
            ledcontentLogic = new LedcontentLogic();
        }
        #endregion

        #region [ 表單 ]

        /// <summary>
        /// 表單頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        /// <summary>
        /// 表單頁面
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(Ledcontent mode)
        {
            // Trajectory and FontColor are reset to 0 and Status to 1 on every save, so whatever
            // the posted form carried for these three fields is replaced before Insert or Update.
            mode.Trajectory = 0;
            mode.FontColor = 0;
            mode.Status = 1;


            // An empty Lid means a new record, so the model is inserted; otherwise the row with
            // that Lid is updated. The logic layer's return value is read as an affected count,
            // and zero or less is reported as failure.
            if (mode.Lid.IsNullOrEmpty())
            {
                if (ledcontentLogic.Insert(mode) <= 0)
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
                // Only on the update path is each of the four content slots that was left null
                // filled with the fixed greeting text before saving; the insert path saves them as
                // posted.
                mode.OneContent = mode.OneContent == null ? "欢迎光临" : mode.OneContent;
                mode.TwoContent = mode.TwoContent == null ? "欢迎光临" : mode.TwoContent;
                mode.ThreeContent = mode.ThreeContent == null ? "欢迎光临" : mode.ThreeContent;
                mode.FourContent = mode.FourContent == null ? "欢迎光临" : mode.FourContent;
                if (ledcontentLogic.Update(mode) <= 0)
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
            // Looks up one record by the posted key and serialises it as-is with ToJson.
            var data = ledcontentLogic.Get(primaryKey);
            return Content(data.ToJson());
        }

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
            // GetList fills recordCount with the total number of matching rows, not the size of
            // this page, so the grid can draw its pager.
            int recordCount = 0;
            List<LedContentOperate> opList = new List<LedContentOperate>();
            var list = ledcontentLogic.GetList(pageIndex, pageSize, keyWord, out recordCount);
            if (list.Count > 0)
            {
                // Each stored row becomes a display row. Codes are turned into strings so they can
                // match the string case labels of the helpers below. Each content slot is passed
                // together with its own type code, so its preview follows that slot's type.
                foreach (var item in list)
                {
                    LedContentOperate op = new LedContentOperate();
                    op.Lid = item.Lid;
                    op.Type = GetLedType(item.Type.ToString());
                    op.OneType = GetLendContentType(item.OneType.ToString());
                    op.OneContent = GetLendContent(item.OneType.ToString(), item.OneContent);
                    op.TwoType = GetLendContentType(item.TwoType.ToString());
                    op.TwoContent = GetLendContent(item.TwoType.ToString(), item.TwoContent);
                    op.ThreeType = GetLendContentType(item.ThreeType.ToString());
                    op.ThreeContent = GetLendContent(item.ThreeType.ToString(), item.ThreeContent);
                    op.FourType = GetLendContentType(item.FourType.ToString());
                    op.FourContent = GetLendContent(item.FourType.ToString(), item.FourContent);
                    op.Trajectory = item.Trajectory.Value.ToString();
                    op.FontColor = item.FontColor.ToString();
                    opList.Add(op);
                }
            }
            // The envelope is sent even when the page is empty, carrying an empty list and
            // whatever total GetList reported.
            LayPadding<LedContentOperate> data = new LayPadding<LedContentOperate>()
            {
                result = true,
                msg = "success",
                list = opList,
                count = recordCount
            };
            return Content(data.ToJson());
        }
        #endregion
        /// <summary>
        /// 取得LED表头类型值
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private string GetLedType(string ID)
        {
            // Maps a display-event code to its label. Codes are matched as strings, so any
            // unlisted value returns an empty string. The labels split into entrance events (1, 2,
            // 3, 10), exit events (4 to 8, 11, 12, 14) and lot-wide events (9, 13).
            string name = string.Empty;
            switch (ID)
            {
                case "1":
                    name = "入口無車";
                    break;
                case "2":
                    name = "入口月租車通過";
                    break;
                case "3":
                    name = "入口臨停車通過";
                    break;
                case "10":
                    name = "入口月租車過期通過";
                    break;
                case "4":
                    name = "出口無車";
                    break;
                case "11":
                    name = "出口無入場資料";
                    break;
                case "6":
                    name = "出口臨停車通過";
                    break;
                case "7":
                    name = "出口尚未繳費";
                    break;
                case "8":
                    name = "出口出場逾時";
                    break;
                case "5":
                    name = "出口月租車通過";
                    break;
                case "12":
                    name = "出口月租過期";
                    break;
                case "14":
                    name = "出口月租時段錯誤";
                    break;
                case "9":
                    name = "車位已滿";
                    break;
                case "13":
                    name = "共享车位被已占用";
                    break;
            }
            return name;
        }
        /// <summary>
        /// 取得LED文案类型
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private string GetLendContentType(string ID)
        {
            // Maps a content-slot type code from 1 to 11 to its label, and any other value to an
            // empty string. The same codes select the previews built in GetLendContent.
            string name = string.Empty;
            switch (ID)
            {
                case "1":
                    name = "固定内容";
                    break;
                case "2":
                    name = "剩餘車位";
                    break;
                case "3":
                    name = "日  期";
                    break;
                case "4":
                    name = "時間";
                    break;
                case "5":
                    name = "星期幾";
                    break;
                case "6":
                    name = "車 牌";
                    break;
                case "7":
                    name = "固定車有效";
                    break;
                case "8":
                    name = "入場时间";
                    break;
                case "9":
                    name = "繳費金額";
                    break;
                case "10":
                    name = "停留時長";
                    break;
                case "11":
                    name = "停車類型";
                    break;
            }
            return name;
        }
        /// <summary>
        /// 取得LED文案内容
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private string GetLendContent(string ID, string Content)
        {
            // Builds the preview text for one slot from its type code. Only type 1 shows the
            // stored Content. Every other listed type ignores Content and returns either a fixed
            // sample string or text built from the server clock, and unknown codes return an empty
            // string.
            string name = string.Empty;
            switch (ID)
            {
                case "1":
                    name = Content;
                    break;
                case "2":
                    name = "剩餘500";
                    break;
                case "3":
                    // Month and day are not padded, so on 7 March this gives 3月7日.
                    name = DateTime.Now.Month.ToString() + "月" + DateTime.Now.Day.ToString() + "日";
                    break;
                case "4":
                    // Hour and minute are padded to two digits, so 9:05 in the morning shows as
                    // 09:05. Type 8 below leaves them unpadded and shows 9時5分.
                    name = DateTime.Now.Hour.ToString().PadLeft(2, '0') + ":" + DateTime.Now.Minute.ToString().PadLeft(2, '0');
                    break;
                case "5":
                    name = "星期五";
                    break;
                case "6":
                    name = "AE63282";
                    break;
                case "7":
                    name = "5天後過期";
                    break;
                case "8":
                    name = DateTime.Now.Hour.ToString() + "時" + DateTime.Now.Minute.ToString() + "分";
                    break;
                case "9":
                    name = "繳費500";
                    break;
                case "10":
                    name = "36時12分";
                    break;
                case "11":
                    name = "臨停,月租";
                    break;
            }
            return name;
        }
    }
}
