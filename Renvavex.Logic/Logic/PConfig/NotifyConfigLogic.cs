/*
 * Loads every LINE/Email notification setting ordered by id and can index them by NotifyConfigID.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 通知设定 (p_notifyconfig: LINE / Email)
    /// </summary>
    public class NotifyConfigLogic : BaseLogic<NotifyConfig>
    {
        public List<NotifyConfig> GetAllNotifyConfigs()
        {
            return Query(null, null, "NotifyConfigID");
        }

        /// <summary>
        /// NotifyConfigID -> 设定
        /// </summary>
        public static Dictionary<int, NotifyConfig> ListToDict(List<NotifyConfig> list)
        {
            var dict = new Dictionary<int, NotifyConfig>();
            foreach (var item in list)
            {
                // The indexer overwrites, so a repeated NotifyConfigID keeps the last setting.
                dict[item.NotifyConfigID] = item;
            }
            return dict;
        }
    }
}
