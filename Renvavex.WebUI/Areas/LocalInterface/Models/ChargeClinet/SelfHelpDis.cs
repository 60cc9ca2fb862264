using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 优免信息
    /// </summary>
    public class SelfHelpDis
    {
        /// <summary>
        /// 流水记录ID
        /// </summary>
        public string RecordId { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// The list starts null rather than empty, so check it before iterating.
        /// </summary>
        public List<DisInfo> data { get; set; }
    }
}
