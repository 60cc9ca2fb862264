namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// Reports a received invoice range back by machine and month. Every field, including the
    /// numbers, is sent as text.
    /// </summary>
    public class IvNoReceiveRequest
    {
        /// <summary>
        /// 公司統一編號
        /// </summary>
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        /// <summary>
        /// YYYY 民國年西元年後三碼
        /// </summary>
        public string YYYY { get; set; }
        /// <summary>
        /// MM 月份
        /// </summary>
        public string MM { get; set; }
        /// <summary>
        /// MachineNo 機台號碼
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// IvWord 發票字軌
        /// </summary>
        public string IvWord { get; set; }
        /// <summary>
        /// IvSNo 發票起始號碼
        /// </summary>
        public string IvSNo { get; set; }
        /// <summary>
        /// IvENo 發票總共張數
        /// </summary>
        public string IvENo  { get; set; }
    }
}
