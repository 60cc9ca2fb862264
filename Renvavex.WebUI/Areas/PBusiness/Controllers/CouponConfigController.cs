/*
 * Serves the coupon-configuration pages and their JSON endpoints. Two GET actions return views.
 * The POST actions do the rest: they list discount pay types for a dropdown, insert or update a
 * configuration depending on whether its ID is zero, load one for editing, delete one, and build
 * the list for the index page. Each action either serializes what the two logic fields return with
 * JsonHelper, or turns the logic's row count into Success or Error. The index list turns each
 * configuration's slash-delimited related IDs into names, using a dictionary built from that same
 * list.
 */
using Renvavex.CMS;
using Renvavex.Entity.Pbusiness;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class CouponConfigController : BaseController
    {
        #region 初始化
        /// <summary>
        /// Both logic objects are created with each controller instance and shared by all of its
        /// actions.
        /// </summary>
        PayTypeLogic _payTypeLogic = new PayTypeLogic();
        CouponConfigLogic _couponConfigLogic = new CouponConfigLogic();
        #endregion

        #region 畫面

        #region 主畫面
        /// <summary>
        /// 券卡總表畫面
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// FORM 畫面
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }
        #endregion
        #endregion

        #region 操作
        /// <summary>
        /// 取得折扣券(或其他方式)清單
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetCouponTypeList()
        {
            List<Renvavex.Entity.Pbusiness.PayType> payTypeList = _payTypeLogic.GetList();

            List<TreeSelect> voucherTypeNameList = new List<TreeSelect>();

            // The "0" entry is the placeholder "please choose" option, so the list always has at
            // least one item, even when no pay type qualifies.
            TreeSelect noChoice = new TreeSelect();
            noChoice.id = "0";
            noChoice.text = "請選擇";
            voucherTypeNameList.Add(noChoice);

            foreach (var payType in payTypeList)
            {
                // Only pay types whose Pid, cast to the PayType enum, passes IsDiscountType are
                // offered; the option id is the Pid as text.
                if (Generic.Function.PayFunction.IsDiscountType((Renvavex.Generic.Enum.PayType)payType.Pid))
                {
                    TreeSelect dic = new TreeSelect();
                    dic.id = payType.Pid.ToString();
                    dic.text = payType.PayName;
                    voucherTypeNameList.Add(dic);
                }
            }
            
            return Content(JsonHelper.ToJson(voucherTypeNameList));
        }

        /// <summary>
        /// 新增及修改-券卡
        /// </summary>
        [HttpPost]
        public ActionResult SubmitForm(CouponConfig config)
        {
            CMSLogger.CreateCMSDebugLog($"CouponConfigController.SubmitForm => {JsonHelper.ToJson(config)}",
                CMSLogLevel.Info, CMSLogType.Application,SolutionType.Recordsvr, CMSGenericEventType.Logic);
            // A CouponConfigID of 0 marks a new record, and any other value edits that ID; in both
            // branches a result of zero or less is reported as a failure.
            if (config.CouponConfigID == 0)
            {
                if (_couponConfigLogic.Insert(config) <= 0) { return Error("對不起，操作失敗。"); }
                return Success("恭喜您，操作成功。");
            }
            else
            {
                if (_couponConfigLogic.Update(config) <= 0) { return Error("對不起，操作失敗。"); }
                return Success("恭喜您，操作成功。");
            }
        }

        /// <summary>
        /// 取得券卡資料(編輯用)
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            string logTag = "CouponConfigController.GetForm";
            var rule = _couponConfigLogic.Get(primaryKey);
            CMSLogger.CreateCMSDebugLog($"{logTag} PayType : {rule.PayType}", CMSLogLevel.Info, CMSLogType.Application, SolutionType.Recordsvr, CMSGenericEventType.Logic);
            return Content(JsonHelper.ToJson(rule));
        }

        /// <summary>
        /// 刪除券卡
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string primaryKey)
        {
            // Unlike the other POST actions here, delete is guarded by ValidateAntiForgeryToken,
            // so the caller must post the token along with the key.
            if (_couponConfigLogic.Delete(primaryKey) <= 0) { return Error("對不起，操作失敗。"); }
            return Success("恭喜您，操作成功。");
        }
        #endregion

        #region 查詢
        /// <summary>
        /// 生成折扣券（或其他方式）列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetIndexData(int pageIndex, int pageSize, string keyWord)
        {
            string logTag = "CouponConfigController.GetIndexData";

            int totalCount = 0;

            List<CouponConfig> list = _couponConfigLogic.GetList();

            // Lookups below index this dictionary with each parsed related ID, so names are
            // resolved from the already loaded list without another query.
            Dictionary<int, CouponConfig> dic = CouponConfigLogic.ListToDict(list);

            foreach (CouponConfig c in list)
            {
                // Names are rebuilt on every call; a null ID string leaves them empty.
                c.RelatedCouponConfigNames = "";
                if (c.RelatedCouponConfigIDs != null)
                {
                    // Trailing spaces and then trailing slashes are removed before splitting, e.g.
                    // "3/7/ " becomes "3/7/", then "3/7", then the items "3" and "7".
                    var delimitedRelatedCouponConfigIDs = c.RelatedCouponConfigIDs.TrimEnd(' ').TrimEnd('/').Split('/');
                    var oriArray = System.Linq.Enumerable.ToList(delimitedRelatedCouponConfigIDs);

                    foreach (var id in oriArray)
                    {
                        CMSLogger.CreateCMSDebugLog($"{logTag} => {id}", CMSLogLevel.Info, CMSLogType.Application,SolutionType.Recordsvr, CMSGenericEventType.Logic);
                        try
                        {
                            // The first name that resolves is written bare and later ones get a "
                            // / " prefix, so IDs 3 and 7 named A and B give "A / B". The check is
                            // on the accumulated text, so a skipped first ID leaves no leading
                            // separator.
                            if (c.RelatedCouponConfigNames == "")
                            {
                                c.RelatedCouponConfigNames += (dic[int.Parse(id)].CouponConfigName);
                            }
                            else
                            {
                                c.RelatedCouponConfigNames += (" / " + dic[int.Parse(id)].CouponConfigName);
                            }
                        }
                        catch (Exception)
                        {
                            // A non-numeric or out-of-range ID, or one not in the dictionary,
                            // makes the lookup throw. It is logged here and skipped, so the
                            // remaining IDs still resolve.
                            CMSLogger.CreateCMSDebugLog($"{logTag} 轉換 關聯規則名稱失敗 ID = [{id}]", CMSLogLevel.Info, CMSLogType.Application,SolutionType.Recordsvr, CMSGenericEventType.Logic);
                        }
                    }
                    CMSLogger.CreateCMSDebugLog($"{logTag} 轉換 關聯規則名稱  = [{c.RelatedCouponConfigNames}]", CMSLogLevel.Info, CMSLogType.Application,SolutionType.Recordsvr, CMSGenericEventType.Logic);
                }
            }

            // The count is the length of the full list returned by GetList.
            totalCount = list.Count;

            LayPadding<CouponConfig> returnPage = new LayPadding<CouponConfig>
            {
                result = true,
                msg = "success",
                list = list,
                count = totalCount
            };

            return Content(JsonHelper.ToJson(returnPage));
        }
        #endregion
    }
}
