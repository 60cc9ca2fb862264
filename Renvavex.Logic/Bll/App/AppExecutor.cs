/*
 * Sends "paid" notifications for parking records to the parking apps' clouds and marks the
 * record's app status as paid when the cloud accepts. NotifyAllAppPaid handles a fresh payment for
 * ElvaRa and PklotApp only. CheckReNotify and ReNotifyFromInOutRecordAppStatus walk the records
 * that InOutRecordLogic returns for each enabled app, Gardatia included, and resend them without
 * an invoice number. Every path goes through NotifyAppPaid, which calls Gardatia's own client or
 * posts to api/notify/paid on the app's configured host. The status is written only on success, so
 * a failed send leaves the record's status unchanged.
 */
using Renvavex.Bll.GARDATIA;
using Renvavex.Entity.PRecord;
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
    public class AppExecutor
    {
        /// <summary>
        /// 通知已启用的 App (ElvaRa, PklotApp) 记录已缴费; 成功的 App 状态记为已缴费
        /// </summary>
        public void NotifyAllAppPaid(string recordId, string taxNo)
        {
            // An unknown record ID ends the call quietly, with no notification and no log entry.
            var record = new InOutRecordLogic().GetOutRecord(recordId);
            if (record == null)
            {
                return;
            }
            // Gardatia is not in this list, so a fresh payment is never pushed to it here. Only
            // the retry pass in CheckReNotify reaches Gardatia.
            foreach (var app in new[] { AppType.ElvaRa, AppType.PklotApp })
            {
                if (new AppGeneral().IsAppEnable(app))
                {
                    NotifyAppPaid(record, app, taxNo);
                }
            }
        }

        /// <summary>
        /// 重新通知已启用的 App 尚未成功送达的缴费记录
        /// </summary>
        public void CheckReNotify()
        {
            foreach (var app in new[] { AppType.ElvaRa, AppType.PklotApp, AppType.Gardatia })
            {
                if (new AppGeneral().IsAppEnable(app))
                {
                    // Null bounds leave the choice of time range to GetAppReNotifyRecords.
                    ReNotify(app, null, null);
                }
            }
        }

        /// <summary>
        /// 重新通知 App: 入场时间在 rangeStartFrom..rangeEndAt (UTC) 之间、尚未成功送达的缴费记录
        /// </summary>
        public void ReNotifyFromInOutRecordAppStatus(AppType appType, DateTime rangeStartFrom, DateTime rangeEndAt)
        {
            ReNotify(appType, rangeStartFrom, rangeEndAt);
        }

        private void ReNotify(AppType app, DateTime? from, DateTime? to)
        {
            foreach (var record in new InOutRecordLogic().GetAppReNotifyRecords(app, from, to))
            {
                // No invoice number is available on a retry, so invoiceNumber is sent as null.
                NotifyAppPaid(record, app, null);
            }
        }

        /// <summary>
        /// 通知一个 App 记录已缴费 (Gardatia 经其云端, ElvaRa/PklotApp 经 api/notify/paid); 成功则记录的 App 状态记为已缴费
        /// </summary>
        public bool NotifyAppPaid(InOutRecord record, AppType app, string taxNo)
        {
            var ok = false;
            if (app == AppType.Gardatia)
            {
                // InTime.Value throws for a record with no entry time, and this call is outside
                // the try block, so that exception reaches the caller. A missing PayTimes falls
                // back to the current local time.
                ok = new Gardatia().NotifyAPPPaid(record.InPlate, record.InTime.Value, record.PayTimes ?? DateTime.Now);
            }
            else
            {
                // The indexer throws for an app that AppMap does not contain. The name found here
                // prefixes the settings key for the site ID and labels the failure log.
                var name = AppMap.AppTypeToName[app];
                // Adds cash and mobile amounts, with each null counted as 0. For example, 50 cash
                // and 30 mobile give 80, which is sent as both paid totals.
                var paid = (record.CashCost ?? 0) + (record.MobileCost ?? 0);
                // Both times are converted to UTC with the seconds forced to 00, so a payment at
                // 14:37:52 UTC goes out as ...T14:37:00Z. totalDiscountAmount adds FreeCost and
                // ElectronicCost, with each null counted as 0.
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
                    // Posts with a 10000 timeout. GetCloudAPIHost has already trimmed any trailing
                    // slash, so the path joins cleanly.
                    var answer = JsonModel.Deserialize<NotifyAppPaidResponse>(RequestPost.PostDataToUrl(JsonModel.Serialize(request),
                        new AppGeneral().GetCloudAPIHost(app) + "/api/notify/paid", 10000));
                    // Only a reply whose status is exactly "success" counts. A null reply or any
                    // other status leaves ok false.
                    ok = answer != null && answer.status == "success";
                }
                catch (Exception ex)
                {
                    // Network and parse errors are logged and swallowed, and the method returns
                    // false.
                    LogHelper.WriteLog($"{name} 繳費通知失敗 {record.Id} => {ex.Message}");
                }
            }
            if (ok)
            {
                new InOutRecordLogic().UpdateAppStatus(record.Id, app, AppStatus.Paid);
            }
            return ok;
        }
    }
}
