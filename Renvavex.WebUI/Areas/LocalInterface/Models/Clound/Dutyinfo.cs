/*
 * Describes one duty shift: its totals, optional free and preferential figures, and audit and
 * finance fields.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class Dutyinfo
    {
        public string ParkId { get; set; }

        public string DutyName { get; set; }

        public string Btime { get; set; }

        public string Etime { get; set; }

        /// <summary>
        /// Payment, Actual and CNum are non-nullable and default to 0. The free and preferential
        /// figures below are nullable and can stay null.
        /// </summary>
        public double Payment { get; set; }

        public double Actual { get; set; }

        public int CNum { get; set; }

        public double? FreeMoney { get; set; }

        public int? FreeNum { get; set; }

        public double? PreferentialMoney { get; set; }

        public int? PreferentialNum { get; set; }

        public string Describe { get; set; }

        public string Remark { get; set; }

        public string CreateTime { get; set; }

        public string DutyTime { get; set; }

        public string AuditName { get; set; }

        public string AuditTime { get; set; }

        public string AuditRemark { get; set; }

        /// <summary>
        /// DState is a non-nullable int, so an unset state reads as 0.
        /// </summary>
        public int DState { get; set; }

        public string FinanceName { get; set; }

        public string FinanceTime { get; set; }

        public string FinanceRemark { get; set; }

        public int? LogType { get; set; }
    }
}
