/*
 * Serves the monthly-rental type pages and their JSON endpoints. The GET actions return views.
 * POST Index returns one page of records wrapped in a LayPadding envelope. Form stamps audit
 * fields, logs the model and then inserts or updates it. GetAverageType builds dropdown entries.
 * Every action reaches data only through the AverageRentalLogic instance that the constructor
 * creates, and each JSON reply is written as raw content through JsonHelper.
 */
using Renvavex.Entity.Pbusiness;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using System.Collections.Generic;
using System.Web.Mvc;
using Renvavex.WebUI.Filters;
using Renvavex.Utility.Operator;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.Log;
using System;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class AverageRentalController : BaseController
    {
        /// <summary>
        /// Public field created by the constructor, so each controller instance works with its own
        /// logic object.
        /// </summary>
        public AverageRentalLogic averageRentalLogic;
        public AverageRentalController()
        {
            averageRentalLogic = new AverageRentalLogic();
        }

        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string keyWord)
        {
            int count = 0;
            // GetList fills count through the out parameter, and that value is passed to the
            // envelope separately from the page list.
            var _Box = averageRentalLogic.GetList(pageIndex, pageSize, keyWord, out count);
            LayPadding<Averagerentaltype> _result = new LayPadding<Averagerentaltype>
            {
                result = true,
                msg = "success",
                list = _Box,
                count = count
            };
            return Content(JsonHelper.ToJson(_result));
        }


        [HttpPost, AuthorizeChecked(false),ValidateAntiForgeryToken]
        public ActionResult Form(Averagerentaltype model)
        {
            // The audit fields are stamped on the server here, so any UpdateTime or UpdateId the
            // client posted is overwritten before logging and saving.
            model.UpdateTime =DateTime.Now;
            model.UpdateId = OperatorProvider.Instance.Current.Account;
            // The log entry is written before the save, so a failed insert or update is still
            // logged. It also runs before the Remark default below, so a missing remark appears in
            // the log as null.
            LogHelper.WriteLog("包月类型操作:" + JsonHelper.ToJson(model)+",操作人:"+ model.UpdateId);
            // A null Remark is stored as an empty string.
            model.Remark = model.Remark == null?"": model.Remark;
            // An empty Id selects insert, and any other Id updates the existing row. A result of
            // zero or less from either call is reported as failure.
            if (model.Id.IsNullOrEmpty())
            {
                if (averageRentalLogic.Insert(model) <= 0)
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
                if (averageRentalLogic.Update(model) <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
        }
          [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            var res =averageRentalLogic.Get(primaryKey);
            return Content(JsonHelper.ToJson(res));
        }
        [HttpPost]
        public ActionResult GetAverageType()
        {
            var _lst = averageRentalLogic.GetList();
            List<TreeSelect> lst = new List<TreeSelect>();
            // The placeholder with id "0" goes in first, so the real types follow it in the order
            // GetList returns them.
            TreeSelect temp = new TreeSelect();
            temp.id = "0";
            temp.text = "請選擇";
            lst.Add(temp);
            foreach (Averagerentaltype det in _lst)
            {
                temp = new TreeSelect();
                temp.id = det.Id.ToString();
                // The label joins the name, the price and a per-month suffix. For example,
                // TypeName "A" and UnitPrice 300 give "A/300 元/月".
                temp.text = det.TypeName+"/"+det.UnitPrice.ToString()+" 元/月";
                lst.Add(temp);
            }
            return Content(JsonHelper.ToJson(lst));
        }
    }
}
