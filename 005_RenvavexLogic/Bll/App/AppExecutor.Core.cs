using Renvavex.Generic.Enum;
using Renvavex.Logic.PRecord;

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
            var record = new InOutRecordLogic().GetOutRecord(recordId);
            if (record == null)
            {
                return;
            }
            foreach (var app in new[] { AppType.ElvaRa, AppType.PklotApp })
            {
                if (new AppGeneral().IsAppEnable(app))
                {
                    NotifyAppPaid(record, app, taxNo);
                }
            }
        }
    }
}
