/*
 * Serves admin pages and JSON endpoints for discount rules and for each user's discount points and
 * durations. The page actions only render views, and the POST actions read or write through three
 * logic objects. Rule lists go out as LayPadding or ExcelPadding wrappers, or as TreeSelect arrays
 * that start with a placeholder entry, and each response is serialized with JsonHelper. The top-up
 * and edit actions change a user's balances through SysUserLogic.Update. They then store a
 * DiscountPointsRecord holding the before, added and after values, with the operator's real name
 * looked up from the current login account.
 */
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Operator;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.Sys;
using Renvavex.WebUI.Filters;
using Renvavex.Entity.Pbusiness;
using Renvavex.WebUI.Controllers;
using Renvavex.Entity.Sys;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using System;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Log;
using Renvavex.Utility.Format;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.Utility.SettingOperator;
using Renvavex.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.WebUI.Areas.PBusiness.Models;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class OptimalFreeController : BaseController
    {
        /// <summary>
        /// The logic objects are plain instance fields set in the constructor. MVC creates a
        /// controller for each request, so each request gets its own set.
        /// </summary>
        OptimalFreeLogic optimalFreeLogic;
        SysUserLogic sysUserLogic;
        DiscountPointsTopUpLogic discountPointsTopUpLogic;
        List<SysUser> userList;
        public OptimalFreeController()
        {
            optimalFreeLogic = new OptimalFreeLogic();
            sysUserLogic = new SysUserLogic();
            discountPointsTopUpLogic = new DiscountPointsTopUpLogic();
        }

        /// <summary>
        /// The GET page actions only return their views. Their data comes from the matching POST
        /// endpoints below.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult DiscountPointsManagement()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult TopUpDiscountPointsForm()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult EditDiscountPointsForm()
        {
            return View();
        }

        /// <summary>
        /// Returns one page of discount rules matching keyWord. GetList fills totalCount through
        /// ref, so the grid gets the full match count and not just the size of this page.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize, string keyWord)
        {
            int totalCount = 0;
            List<OptimalFree> oListViewModel = optimalFreeLogic.GetList(pageIndex, pageSize, keyWord, ref totalCount);

            var jsonData = new LayPadding<OptimalFree>() {
                result = true,
                msg = "success",
                list = oListViewModel,
                count = totalCount
            };
            // The wrapper is serialized to a JSON string by JsonHelper and sent as content.
            return Content(JsonHelper.ToJson(jsonData));
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Form(OptimalFree model)
        {
            // The posted model is logged as JSON before any change, so the request is recorded
            // even if the save fails.
            LogHelper.WriteLog("折扣規則修改 => " + JsonHelper.ToJson(model));
            // OperateType is set to 2 on both insert and update, replacing any value the client
            // posted.
            model.OperateType = 2;
            // An empty Fid marks a new rule, which is inserted; otherwise the rule with that Fid
            // is updated. In both branches a row count of zero or less is reported as failure.
            if (model.Fid.IsNullOrEmpty())
            {
                if (optimalFreeLogic.Insert(model) <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                return Success("恭喜您，操作成功。");
            }
            else
            {
                if (optimalFreeLogic.Update(model) <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                return Success("恭喜您，操作成功。");
            }
        }

        [HttpPost]
        public ActionResult GetForm(string primaryKey)
        {
            // Returns the rule with the key primaryKey, serialized as it comes back from Get.
            OptimalFree oOptimalFreeModel = optimalFreeLogic.Get(primaryKey);
            return Content(JsonHelper.ToJson(oOptimalFreeModel));
        }

        [HttpPost]
        public ActionResult GetUserCurrentDiscountPointsInfo(string primaryKey)
        {
            // Serializes the whole SysUser entity for primaryKey, not a reduced view like
            // DiscountPointsInfo.
            SysUser user = sysUserLogic.Get(primaryKey);
            return Content(JsonHelper.ToJson(user));
        }

        /// <summary>
        /// 折扣类型列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetFreeType()
        {
            // Builds a select list whose first entry is the placeholder with id "0". One entry
            // follows for each rule, with Fid as id and Name as text. If there are no rules, only
            // the placeholder is returned.
            List<OptimalFree> listFree = optimalFreeLogic.GetList();
            List<TreeSelect> data = new List<TreeSelect>();
            TreeSelect tree = new TreeSelect();
            tree.id = "0";
            tree.text = "請選擇";
            data.Add(tree);
            foreach (var item in listFree)
            {
                tree = new TreeSelect();
                tree.id = item.Fid;
                tree.text = item.Name;
                data.Add(tree);
            }
            return Content(JsonHelper.ToJson(data));
        }

        /// <summary>
        /// 获取登入者 (儲值者) 的折扣點數資訊
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetCurrentDiscountPointsInfo()
        {
            // The login account name is used both to find the user and as Account in the result.
            string operatorID = OperatorProvider.Instance.Current.Account;
            SysUser oUserModel = sysUserLogic.GetByUserName(operatorID);

            // Only identity and discount fields are copied: the current points, the durations and
            // the pre-top-up mode.
            DiscountPointsInfo oDiscountPointsInfo = new DiscountPointsInfo();
            oDiscountPointsInfo.Id = oUserModel.Id;
            oDiscountPointsInfo.Account = operatorID;
            oDiscountPointsInfo.RealName = oUserModel.RealName;
            oDiscountPointsInfo.CurrentDiscountPoints = oUserModel.CurrentDiscountPoints;
            oDiscountPointsInfo.CurrentDiscountDurations = oUserModel.CurrentDiscountDurations;
            oDiscountPointsInfo.DiscountPreTopUpMode = oUserModel.DiscountPreTopUpMode;
            return Content(JsonHelper.ToJson(oDiscountPointsInfo));
        }

        /// <summary>
        /// 折扣类型列表 - 有类型限制（临停 / 月租）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetFree(string Type)
        {
            // Builds the same placeholder-plus-rules list as GetFreeType, but from rules of one
            // numeric type. Type must parse as an int; otherwise int.Parse throws before any list
            // is built.
            List<OptimalFree> listFree = optimalFreeLogic.GetList(int.Parse(Type));
            List<TreeSelect> data = new List<TreeSelect>();
            TreeSelect tree = new TreeSelect();
            tree.id = "0";
            tree.text = "請選擇";
            data.Add(tree);
            foreach (var item in listFree)
            {
                tree = new TreeSelect();
                tree.id = item.Fid;
                tree.text = item.Name;
                data.Add(tree);
            }
            return Content(JsonHelper.ToJson(data));
        }

        /// <summary>
        /// 折扣类型列表 - 有类型限制（临停 / 月租 ）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetOptimalFree(string Type)
        {
            LogHelper.WriteLog("GetOptimalFree ....");
            List<OptimalFree> listFree = optimalFreeLogic.GetList(int.Parse(Type));
            List<OptimalFreeInfo> data = new List<OptimalFreeInfo>();
            LogHelper.WriteLog("取得當前使用者 => " + OperatorProvider.Instance.Current.Account);
            // The DiscountPermissionManagement setting is read from the XML settings file and
            // parsed on every call. Only the value 1 turns on per-user filtering; any other number
            // returns all rules of the type.
            int DiscountPermissionManagementTurnOn = int.Parse(SettingHelper.GetXmlFileNodeValue("DiscountPermissionManagement"));
            string operatorID = OperatorProvider.Instance.Current.Account;

            if (listFree.Count > 0)
            {
                foreach (var item in listFree)
                {
                        if (DiscountPermissionManagementTurnOn == 1)
                        {
                            bool isValidUser = false;
                            // With filtering on, the admin account sees every rule regardless of
                            // AvailableUser.
                            if (operatorID == "admin")
                            {
                                isValidUser = true;
                            }
                            else if (item.AvailableUser != null)
                            {
                                // AvailableUser holds account names separated by '/', and all
                                // spaces are removed before splitting. For example, "tom / amy"
                                // becomes ["tom", "amy"], and only an exact account match passes.
                                // A null AvailableUser hides the rule from everyone except admin.
                                isValidUser = item.AvailableUser.Replace(" ", "").Split('/').Contains(operatorID);
                            }
                            if (isValidUser)
                            {
                            // Copies the rule's display fields and casts the stored
                            // DiscountLimitType number to the DiscountLimitType_ enum.
                            OptimalFreeInfo oModel = new OptimalFreeInfo();
                            oModel.Fid = item.Fid;
                            oModel.Type = item.Type;
                            oModel.Name = item.Name;
                            oModel.AmountTime = item.AmountTime;
                            oModel.Remark = item.Remark;
                            oModel.DiscountLimitType = (DiscountLimitType_)item.DiscountLimitType;
                            oModel.DiscountMaxValue = item.DiscountMaxValue;
                            data.Add(oModel);
                            }
                            
                        }
                        else
                        {
                        // With filtering off, every rule of the requested type is added without
                        // checking users.
                        OptimalFreeInfo oModel = new OptimalFreeInfo();
                        oModel.Fid = item.Fid;
                        oModel.Type = item.Type;
                        oModel.Name = item.Name;
                        oModel.AmountTime = item.AmountTime;
                        oModel.Remark = item.Remark;
                        oModel.DiscountLimitType = (DiscountLimitType_)item.DiscountLimitType;
                        oModel.DiscountMaxValue = item.DiscountMaxValue;
                        data.Add(oModel);
                        }

                }
            }
            // count is the number of rules left after filtering, which can be lower than the
            // number GetList returned.
            var jsonData = new ExcelPadding<OptimalFreeInfo>()
            {
                msg = "success",
                data = data,
                count = data.Count,
            };
            return Content(JsonHelper.ToJson(jsonData));
        }

        [HttpPost]
        public ActionResult TopUpDiscountPoints(TopUpInfo topUpInfo)
        {
            string FunctionName = "TopUpDiscountPoints";
            // Four debug log entries record the recipient's name, the points, the durations and
            // the operator account before anything changes.
            CMSLogger.CreateCMSDebugLog(FunctionName + " username = " + topUpInfo.RealName,
                CMSLogLevel.Debug, CMSLogType.BasicLog, SolutionType.CMSBasic, CMSGenericEventType.DataSynciError);
            CMSLogger.CreateCMSDebugLog($"{FunctionName} points = {topUpInfo.topUpDiscountPoints}",
                CMSLogLevel.Debug, CMSLogType.BasicLog, SolutionType.CMSBasic, CMSGenericEventType.DataSynciError);
            CMSLogger.CreateCMSDebugLog($"{FunctionName} durations = {topUpInfo.topUpDiscountDurations}",
                CMSLogLevel.Debug, CMSLogType.BasicLog, SolutionType.CMSBasic, CMSGenericEventType.DataSynciError);
            CMSLogger.CreateCMSDebugLog(FunctionName + " operator = " + OperatorProvider.Instance.Current.Account,
                CMSLogLevel.Debug, CMSLogType.BasicLog, SolutionType.CMSBasic, CMSGenericEventType.DataSynciError);
            DiscountPointsRecord oRecord = new DiscountPointsRecord();
            // Operator is the real name of the logged-in user, while Recipient and RecipientID
            // come from the posted form.
            oRecord.Operator = sysUserLogic.GetByUserName(OperatorProvider.Instance.Current.Account).RealName;
            oRecord.UpdateAt = DateTime.Now;
            oRecord.Recipient = topUpInfo.RealName;
            oRecord.RecipientID = topUpInfo.Id;
            // The recipient is reloaded by Id, so the added amounts go on top of the stored
            // balances rather than on values sent by the client.
            var user = sysUserLogic.Get(topUpInfo.Id);
            // Each balance is captured before and after adding. For example, 100 points topped up
            // by 50 gives OriginalPoints 100, TopUpPoints 50 and CurrentPoints 150; durations
            // follow the same steps.
            oRecord.OriginalDurations = user.CurrentDiscountDurations;
            user.CurrentDiscountDurations += topUpInfo.topUpDiscountDurations;
            oRecord.TopUpDurations = topUpInfo.topUpDiscountDurations;
            oRecord.CurrentDurations = user.CurrentDiscountDurations;
            oRecord.OriginalPoints = user.CurrentDiscountPoints;
            user.CurrentDiscountPoints += topUpInfo.topUpDiscountPoints;
            oRecord.TopUpPoints = topUpInfo.topUpDiscountPoints;
            oRecord.CurrentPoints = user.CurrentDiscountPoints;
            int result = sysUserLogic.Update(user);
            // The record's Action marks this entry as a top-up, so it can be told apart from the
            // edit entries written by EditDiscountPoints.
            oRecord.Action = DiscountPointsTopUpAction.TopUp;
            discountPointsTopUpLogic.Insert(oRecord);
            // Success depends only on the row count from Update; zero or less returns the error
            // message.
            if (result <= 0)
            {
                return Error("對不起，操作失敗。");
            }
            return Success("恭喜您，操作成功。");
        }

        /// <summary>
        /// Unlike a top-up, this replaces the balances with the posted values instead of adding to
        /// them.
        /// </summary>
        [HttpPost]
        public ActionResult EditDiscountPoints(DiscountPointsInfo discountPointsInfo)
        {
            var FunctionName = "EditDiscountPointsForm";
            
            DiscountPointsRecord oRecord = new DiscountPointsRecord();
            oRecord.Operator = sysUserLogic.GetByUserName(OperatorProvider.Instance.Current.Account).RealName;
            oRecord.UpdateAt = DateTime.Now;
            oRecord.Recipient = discountPointsInfo.RealName;
            oRecord.RecipientID = discountPointsInfo.Id;
            var user = sysUserLogic.Get(discountPointsInfo.Id);
             
            // If no user has the posted Id, nothing is changed or recorded and the error message
            // is returned.
            if (user != null)
            {
                // The record stores the old balances, TopUp amounts of 0 and the edit action. For
                // example, a stored 100 points edited to 80 gives OriginalPoints 100 and
                // CurrentPoints 80.
                oRecord.OriginalPoints = user.CurrentDiscountPoints;
                oRecord.OriginalDurations = user.CurrentDiscountDurations;
                oRecord.TopUpPoints = 0;
                oRecord.TopUpDurations = 0;
                oRecord.Action = DiscountPointsTopUpAction.EditPointsAndDurations;

                user.CurrentDiscountDurations = discountPointsInfo.CurrentDiscountDurations;
                user.CurrentDiscountPoints = discountPointsInfo.CurrentDiscountPoints;
                oRecord.CurrentPoints = user.CurrentDiscountPoints;
                oRecord.CurrentDurations = user.CurrentDiscountDurations;
                // DiscountPreTopUpMode is also overwritten from the form, but the record does not
                // track it; only the debug log below shows the new mode.
                user.DiscountPreTopUpMode = discountPointsInfo.DiscountPreTopUpMode;

                // The row count from Update is logged together with the posted mode, and then
                // decides success or failure.
                int result = sysUserLogic.Update(user);
                 CMSLogger.CreateCMSDebugLog($"{FunctionName} row = {result} / DiscountPreTopMode : {discountPointsInfo.DiscountPreTopUpMode}",
                CMSLogLevel.Debug, CMSLogType.BasicLog, SolutionType.CMSBasic, CMSGenericEventType.DataSynciError);
                discountPointsTopUpLogic.Insert(oRecord);
                if (result <= 0)
                {
                    return Error("對不起，操作失敗。");
                }
                return Success("恭喜您，操作成功。");
            }
            else
            {
                return Error("對不起，操作失敗。");
            }
        }


        /// <summary>
        /// Lists every user's discount balances in one response, and count equals the number of
        /// users returned.
        /// </summary>
        [HttpPost]
        public ActionResult DiscountManagementIndex(int pageIndex, int pageSize, string keyWord)
        {
            // The keyword is written to the debug log; the user list below is not filtered by it.
            CMSLogger.CreateCMSDebugLog("DiscountManagemnet Index Keyword = " + keyWord ,
                    CMSLogLevel.Debug, 
                    CMSLogType.BasicLog, 
                    SolutionType.CMSBasic, 
                    CMSGenericEventType.DataSynciError);
            List<SysUser> allUsers = sysUserLogic.GetAllUser();
            List<DiscountPointsInfo> data = new List<DiscountPointsInfo>();
            foreach (var user in allUsers)
            {
                // Each user is mapped to a DiscountPointsInfo carrying only the account, name, Id
                // and discount fields.
                DiscountPointsInfo tempModel = new DiscountPointsInfo
                {
                    DiscountPreTopUpMode = user.DiscountPreTopUpMode,
                    CurrentDiscountPoints = user.CurrentDiscountPoints,
                    CurrentDiscountDurations = user.CurrentDiscountDurations,
                    Account = user.Account,
                    RealName = user.RealName,
                    Id = user.Id
                };
                data.Add(tempModel);
            }
            var jsonData = new LayPadding<DiscountPointsInfo>()
            {
                result = true,
                msg = "success",
                list = data,
                count = data.Count
            };
            return Content(JsonHelper.ToJson(jsonData));
        }
    }
}
