/*
 * Handles the business-type pages and their JSON endpoints. The GET actions return views, and POST
 * Index returns a paged LayPadding envelope. Form inserts when BId is empty and updates otherwise,
 * and Delete removes a record by key. Every action reaches data through the BusinessTypeLogic
 * instance made in the constructor. Unlike the monthly-rental form, this Form sets no audit fields
 * and writes no log before saving. GetBusinessType produces dropdown entries headed by a
 * placeholder whose id is "0".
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

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class BusinessTypeController : BaseController
    {
        private BusinessTypeLogic businessTypeLogic;
        public BusinessTypeController()
        {
            businessTypeLogic = new BusinessTypeLogic();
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
            // The total comes back through the out parameter and is sent as the envelope's count,
            // next to the page list.
            var _Box = businessTypeLogic.GetList(pageIndex, pageSize, keyWord, out count);
            LayPadding<BusinessType> _result = new LayPadding<BusinessType>
            {
                result = true,
                msg = "success",
                list = _Box,
                count = count
            };
            return Content(JsonHelper.ToJson(_result));
        }

        [HttpPost, AuthorizeChecked(false),ValidateAntiForgeryToken]
        public ActionResult Form(BusinessType model)
        {
            // BId decides the path: an empty value means a new record. A result of zero or less
            // from Insert or Update becomes the failure message.
            if (model.BId.IsNullOrEmpty())
            {
                if (businessTypeLogic.Insert(model) <= 0)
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
                if (businessTypeLogic.Update(model) <= 0)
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
            // The record is serialized as is, with no LayPadding envelope, unlike the Index reply.
            var res =businessTypeLogic.Get(primaryKey);
            return Content(JsonHelper.ToJson(res));
        }
        [HttpPost]
        public ActionResult GetBusinessType()
        {
            var _lst = businessTypeLogic.GetList();
            List<TreeSelect> lst = new List<TreeSelect>();
            TreeSelect temp = new TreeSelect();
            temp.id = "0";
            temp.text = "請選擇";
            lst.Add(temp);
            foreach (BusinessType det in _lst)
            {
                temp = new TreeSelect();
                // The dropdown value is the BId and the text is only BusinessName.
                temp.id = det.BId.ToString();
                temp.text = det.BusinessName;
                lst.Add(temp);
            }
            return Content(JsonHelper.ToJson(lst));
        }
        [HttpPost, AuthorizeChecked(false),ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // The same rule as the save paths applies here: a count of zero or less counts as
            // failure, including a key that matched no row.
            if (businessTypeLogic.Delete(primaryKey) <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            else
            {
                return Success("恭喜您，操作成功。");
            }
        }
    }
}
