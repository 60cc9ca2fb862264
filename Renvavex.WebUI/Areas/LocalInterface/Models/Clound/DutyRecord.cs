/*
 * Describes one duty shift record: its period, the collected amounts split by channel, and the
 * audit and finance sign-off fields.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class DutyRecord
    {
        public string ParkId { get; set; }

        public string RecordID { get; set; }

        public string DutyName { get; set; }

        public string Btime { get; set; }

        public string Etime { get; set; }

        /// <summary>
        /// Money fields are decimal and default to 0. Unlike Dutyinfo's double FreeMoney, they keep
        /// exact base-10 values.
        /// </summary>
        public decimal YCash { get; set; }

        public decimal SCash { get; set; }

        public decimal FreeMoney { get; set; }

        public decimal DiscountsMoney { get; set; }

        public decimal FlayPay { get; set; }

        public decimal TrafficCard { get; set; }

        public decimal MobilePay { get; set; }

        public string Describe { get; set; }

        public string DutyRemark { get; set; }

        public string CreateTime { get; set; }

        public string AuditName { get; set; }

        public string AuditTime { get; set; }

        public string AuditRemark { get; set; }

        /// <summary>
        /// Statue and LogType are non-nullable ints, so unset values read as 0.
        /// </summary>
        public int Statue { get; set; }

        public string FinanceName { get; set; }

        public string FinanceTime { get; set; }

        public string FinanceRemark { get; set; }

        public int LogType { get; set; }
    }
}
