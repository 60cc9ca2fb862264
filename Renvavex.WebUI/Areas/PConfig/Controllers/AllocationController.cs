/*
 * Serves the configuration page. GetForm reads the single stored Allocation record and turns its
 * JSON back into an AllocationInfo form. AllocationForm serializes the posted form to both XML and
 * JSON, inserts or updates that record, writes the XML into the local config, optionally asks a
 * remote API server to write its own config, and then stores per-app cloud credentials through
 * WriteAPPConfig. GetPayTypeList builds the options of a pay-type select.
 */
using Renvavex.Bll.Auth;
using Renvavex.CMS;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PConfig.Enums;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Enum.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.Network;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.PConfig.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;


namespace Renvavex.WebUI.Areas.PConfig.Controllers
{
    /// <summary>
    /// 配置设定控制器
    /// </summary>
    [LoginChecked(true)]
    public class AllocationController : BaseController
    {
        /// <summary>
        /// The four logic objects are created once per controller instance in the constructor and
        /// shared by all its actions.
        /// </summary>
        AllocationLogic allocationLogic;
        PayTypeLogic payTypeLogic;
        AppCloudServerConfigLogic _appCloudServerConfigLogic;
        AuthLocalExecutor _authLocalExecutor;

        public AllocationController()
        {
            allocationLogic = new AllocationLogic();
            payTypeLogic = new PayTypeLogic();
            _appCloudServerConfigLogic = new AppCloudServerConfigLogic();
            _authLocalExecutor = new AuthLocalExecutor();
        }

        [HttpGet, AuthorizeChecked(false)]
        public System.Web.Mvc.ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult GetForm()
        {
            // The record keeps the form as JSON; copying the row's Id onto the deserialized form
            // lets the next post of that form take AllocationForm's update path instead of
            // inserting again.
            var item = allocationLogic.Get();
            var data = JsonModel.Deserialize<AllocationInfo>(item.JsonStr);
            data.Id = item.Id;
            return Content(JsonHelper.ToJson(data));
        }

        /// <summary>
        /// 寫入 => APP自己的Config
        /// </summary>
        /// <param name="model"></param>
        public void WriteAPPConfig(AllocationInfo model)
        {
            string funcName = "WriteAppConfig";
            CMSLogger.CreateCMSDebugLog(funcName + " ElvaRa Enable " + model.ElvaRaAPPEnable, CMSLogLevel.Trace, CMSLogType.DebugLog,
                SolutionType.Web, CMSGenericEventType.HandlePackage);
            
            CMSLogger.CreateCMSDebugLog(funcName + " PklotApp Enable " + model.PklotAppEnable, CMSLogLevel.Trace, CMSLogType.DebugLog,
                SolutionType.Web, CMSGenericEventType.HandlePackage);

            // Each app has its own try block, so a failure for ElvaRa still lets the Pklot block
            // run; exceptions are only logged, never rethrown, so AllocationForm's reply does not
            // reflect them.
            try
            {
                // int.Parse throws on a null or non-numeric flag, which lands in the catch below;
                // any value other than Open writes nothing and leaves the stored config as it was.
                if (int.Parse(model.ElvaRaAPPEnable) == (int)ElvaRaAppSystemOpen.Open)
                {
                    // Upsert by app type: an existing config has its username, password and SiteID
                    // overwritten and is updated, otherwise a new one is inserted.
                    var retaskAppCloudServerConfigs = _appCloudServerConfigLogic.GetByAppType(AppType.ElvaRaApp);
                    if (retaskAppCloudServerConfigs != null)
                    {
                        retaskAppCloudServerConfigs.CloudUsername = model.ElvaRaCloudUsername;
                        retaskAppCloudServerConfigs.CloudPassword = model.ElvaRaCloudPassword;
                        retaskAppCloudServerConfigs.SiteID = model.ElvaRaSiteID;


                        _appCloudServerConfigLogic.Update(retaskAppCloudServerConfigs);
                    }
                    else
                    {
                        retaskAppCloudServerConfigs = new AppCloudServerConfig();
                        // AppType is set only on insert, since a row found by GetByAppType already
                        // carries it.
                        retaskAppCloudServerConfigs.AppType = AppType.ElvaRaApp;
                        retaskAppCloudServerConfigs.CloudUsername = model.ElvaRaCloudUsername;
                        retaskAppCloudServerConfigs.CloudPassword = model.ElvaRaCloudPassword;
                        retaskAppCloudServerConfigs.SiteID = model.ElvaRaSiteID;

                        _appCloudServerConfigLogic.Insert(retaskAppCloudServerConfigs);
                    }
                }
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog($"{AppType.ElvaRaApp} Allocation/WriteAPPConfig Error => {ex.ToString()}", CMSLogLevel.Trace, CMSLogType.DebugLog,
                    SolutionType.Web, CMSGenericEventType.HandlePackage);

                LogHelper.WriteLog($"{AppType.ElvaRaApp} Allocation/WriteAPPConfig Error => {ex.ToString()}");
            }

            try
            {
                // The Pklot flag is compared with the same ElvaRaAppSystemOpen.Open value as the
                // ElvaRa flag.
                if (int.Parse(model.PklotAppEnable) == (int)ElvaRaAppSystemOpen.Open)
                {
                    var elvaraAppCloudServerConfigs = _appCloudServerConfigLogic.GetByAppType(AppType.Pklot);
                    if (elvaraAppCloudServerConfigs != null)
                    {
                        elvaraAppCloudServerConfigs.CloudUsername = model.PklotAppCloudUsername;
                        elvaraAppCloudServerConfigs.CloudPassword = model.PklotAppCloudPassword;
                        elvaraAppCloudServerConfigs.SiteID = model.PklotAppSiteID;

                        _appCloudServerConfigLogic.Update(elvaraAppCloudServerConfigs);
                    }
                    else
                    {
                        elvaraAppCloudServerConfigs = new AppCloudServerConfig();
                        elvaraAppCloudServerConfigs.AppType = AppType.Pklot;
                        elvaraAppCloudServerConfigs.CloudUsername = model.PklotAppCloudUsername;
                        elvaraAppCloudServerConfigs.CloudPassword = model.PklotAppCloudPassword;
                        elvaraAppCloudServerConfigs.SiteID = model.PklotAppSiteID;

                        _appCloudServerConfigLogic.Insert(elvaraAppCloudServerConfigs);

                    }
                }
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog($"{AppType.Pklot} Allocation/WriteAPPConfig Error => {ex.ToString()}", CMSLogLevel.Trace, CMSLogType.DebugLog,
                    SolutionType.Web, CMSGenericEventType.HandlePackage);

                LogHelper.WriteLog($"{AppType.Pklot} Allocation/WriteAPPConfig Error => {ex.ToString()}");
            }
        }

        [HttpPost]
        public ActionResult AllocationForm(AllocationInfo model)
        {
            // The JSON is what GetForm reads back; the XML is stored too and is also what gets
            // written into the config file.
            string xml = ConvertHelper.XmlSerialize(model);
            string json = JsonModel.JavaScriptSerializerToJson(model);
            // An empty Id means the form has never been saved, so a new record is inserted;
            // otherwise the posted Id selects the record to update.
            if (model.Id.IsNullOrEmpty())
            {
                var retaskAllocation = new Allocation();
                retaskAllocation.XmlStr = xml;
                retaskAllocation.JsonStr = json;
                retaskAllocation.State = 1;
                retaskAllocation.Remark = "";
                // count decides the final reply; it is forced to 0 when the remote config write
                // reports 500.
                int count = allocationLogic.Insert(retaskAllocation);

                /* 寫入 Renvavex.WebUI.exe.Config 中的描述文件 */
                try
                {
                    // If this throws, Error is returned at once, after the insert has already
                    // happened, and neither the remote call nor WriteAPPConfig runs.
                    UtilCommon.WriteConfig(xml);
                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog("WriteConfig 寫入配置失敗", CMSLogLevel.Trace, CMSLogType.DebugLog,
                        SolutionType.Web, CMSGenericEventType.HandlePackage);

                    LogHelper.Write(Renvavex.Utility.Log.Level.Error, "WriteConfig_写入配置", ex.Message + "_" + ex.StackTrace, "Manage", "Manage");
                    return Error("對不起，操作失敗。");
                }

                // The remote write is requested only when ApiServer and ManageAddress differ; only
                // a 500 code counts as failure, so any other code leaves count unchanged.
                if (model.ApiServer != model.ManageAddress)
                {
                    if (WriteSystemConfig(model.ApiServer) == (int)System.Net.HttpStatusCode.InternalServerError)
                    {
                        count = 0;
                    }
                }
                // Runs whatever count is, so app credentials are saved even when the reply is
                // Error.
                WriteAPPConfig(model);

                if (count <= 0)
                    return Error("對不起，操作失敗。");

                return Success("恭喜您，操作成功。");
            }

            // The update path mirrors the insert path: a new Allocation carries the posted Id, and
            // State 1 with an empty Remark is written on every save.
            var allocation = new Allocation();
            allocation.Id = model.Id;
            allocation.XmlStr = xml;
            allocation.JsonStr = json;
            allocation.State = 1;
            allocation.Remark = "";
            int c = allocationLogic.Update(allocation);

            /* 寫入 Renvavex.WebUI.exe.Config 中的描述文件 */
            try
            {
                UtilCommon.WriteConfig(xml);
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error, "WriteConfig_写入配置", ex.Message + "_" + ex.StackTrace, "Manage", "Manage");

                return Error("對不起，操作失敗。");
            }

            if (model.ApiServer != model.ManageAddress)
            {
                // Same rule as on insert: a 500 from the remote server turns the reply into Error
                // even when the row was updated.
                if (WriteSystemConfig(model.ApiServer) == (int)System.Net.HttpStatusCode.InternalServerError)
                {
                    c = 0;
                }
            }

            WriteAPPConfig(model);
            if (c <= 0)
                return Error("對不起，操作失敗。");

            return Success("恭喜您，操作成功。");
        }

        /// <summary>
        /// 呼叫 外部API 寫入配置檔
        /// </summary>
        /// <param name="url">API 連結URL</param>
        /// <returns></returns>
        int WriteSystemConfig(string url)
        {
            // Starting at 500 means a network error, unreadable JSON or a null result (its
            // NullReferenceException is caught) all come back as 500, which both callers treat as
            // failure.
            int code = (int)System.Net.HttpStatusCode.InternalServerError;
            try
            {
                // The path is appended directly to url, so a url ending in a slash gives a double
                // slash before api.
                CommonResult<string> result = JsonModel.Deserialize<CommonResult<string>>(HttpGet.RequsetHttpGet(url + "/api/ChargeClinet/WriteSystemConfig"));
                code = result.code;
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error, "WriteSystemConfig_写入配置", ex.Message + "_" + ex.StackTrace, "Manage", "Manage");
            }
            return code;
        }    

        [HttpPost]
        public ActionResult GetPayTypeList()
        {
            // Only pay types whose Pid equals IcCash or EasyCard are offered; the option id is the
            // Pid, so two rows sharing a Pid give two options with the same id.
            var payTypes = payTypeLogic.GetList().Where(it => it.Pid == (int)TicketType.IcCash || it.Pid == (int)TicketType.EasyCard).ToList();

            List<TreeSelect> list = new List<TreeSelect>();
            // A placeholder option with id "0" always comes first, so the list is never empty even
            // when no pay type matches.
            var model = new TreeSelect();
            model.id = "0";
            model.text = "請選擇";
            list.Add(model);

            foreach (var item in payTypes)
            {
                model = new TreeSelect();
                model.id = item.Pid.ToString();
                model.text = item.PayName;
                list.Add(model);
            }
            return Content(JsonHelper.ToJson(list));
        }
    }
}
