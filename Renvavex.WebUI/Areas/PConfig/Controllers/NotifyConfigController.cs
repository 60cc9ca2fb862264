/*
 * Serves the notification settings pages. Two GET actions return views, and GetIndexData returns
 * every notify configuration to the grid as a LayPadding JSON envelope.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    /// <summary>
    /// 通知設定
    /// </summary>
    public class NotifyConfigController : WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Field initialisers create both logic objects with each controller instance.
        /// </summary>
        NotifyConfigLogic notifyConfigLogic = new NotifyConfigLogic();
        NotifyEventConfigLogic notifyEventConfigLogic = new NotifyEventConfigLogic();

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
        /// 表單頁面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        #region [ 數據 ]

        /// <summary>
        /// 獲取表格數據
        /// </summary>
        /// <param name="pageIndex">當前頁碼</param>
        /// <param name="pageSize">		每頁顯示數量</param>
        /// <param name="keyWord">關鍵字</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetIndexData(int pageIndex, int pageSize, string keyWord)
        {
            int recordCount = 0;
            // All configurations are fetched in one call, and count is taken from the size of that
            // same list, so count always equals the number of rows returned.
            var list = notifyConfigLogic.GetAllNotifyConfigs();

            // The static ListToDict is called on the list before the list is placed in the
            // envelope; the envelope carries this same list object.
            NotifyConfigLogic.ListToDict(list);

            recordCount = list.Count;

            LayPadding<NotifyConfig> data = new LayPadding<NotifyConfig>()
            {
                result = true,
                msg = "success",
                list = list,
                count = recordCount
            };

            return Content(data.ToJson());
        }
        #endregion
    }
}
