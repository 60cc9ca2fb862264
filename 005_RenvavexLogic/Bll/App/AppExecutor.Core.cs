using Renvavex.Generic.Enum;
using Renvavex.Generic.Map;
using Renvavex.Generic.Model;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using System;

namespace Renvavex.Bll.App
{
    /// <summary>
    /// 停车 App 云的通知
    /// </summary>
    public partial class AppExecutor
    {
        /// <summary>
        /// 通知已启用的 App (ElvaRa, PklotApp) 记录已缴费; 成功的 App 状态记为已缴费
        /// </summary>
        public void NotifyAllAppPaid(string recordId, string taxNo)
        {
            var logic = new InOutRecordLogic();
            var record = logic.GetOutRecord(recordId);
            if (record == null)
            {
                return;
            }
            foreach (var app in new[] { AppType.ElvaRa, AppType.PklotApp })
            {
                var name = AppMap.AppTypeToName[app];
                if (SettingHelper.GetXmlFileNodeValue(app == AppType.ElvaRa ? "ElvaRaAPPEnable" : "PklotAppEnable") != "1")
                {
                    continue;
                }
                var host = SettingHelper.GetXmlFileNodeValue(name + "APPEnvMode") == "1" || SettingHelper.GetXmlFileNodeValue(name + "EnvMode") == "1"
                    ? AppMap.AppTypeToTestCloudAPIHost[app] : AppMap.AppTypeToProdCloudAPIHost[app];
                var paid = (record.CashCost ?? 0) + (record.MobileCost ?? 0);
                var request = new NotifyAppPaidRequest
                {
                    appType = app,
                    identifier = record.InPlate,
                    parkingRecordID = record.Id,
                    siteID = SettingHelper.GetXmlFileNodeValue(name + "SiteID"),
                    enterAt = record.InTime?.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:00Z"),
                    payAt = (record.PayTimes ?? DateTime.Now).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:00Z"),
                    totalRequestAmount = record.Payment ?? 0,
                    totalPaidAmount = paid,
                    totalPaidAmountIncludeCurrent = paid,
                    totalDiscountAmount = (record.FreeCost ?? 0) + (record.ElectronicCost ?? 0),
                    parkingAmount = record.Payment ?? 0,
                    invoiceNumber = taxNo
                };
                try
                {
                    var answer = JsonModel.Deserialize<NotifyAppPaidResponse>(RequestPost.PostDataToUrl(JsonModel.Serialize(request), host + "/NotifyAppPaid", 10000));
                    if (answer != null && answer.status == "success")
                    {
                        logic.UpdateAppStatus(recordId, app, AppStatus.Paid);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"{name} 繳費通知失敗 {recordId} => {ex.Message}");
                }
            }
        }
    }
}
