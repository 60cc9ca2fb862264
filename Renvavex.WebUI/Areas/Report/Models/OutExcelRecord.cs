/*
 * Carries one exit-record row for Excel export, pairing entry and exit plate, time and lane with
 * stay time, fees by kind and the operator. Every value is a string, so formatting happens before
 * the row is filled.
 */
namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 出场记录导出行 (Excel)
    /// </summary>
    public class OutExcelRecord
    {
        public string InPlate { get; set; }

        public string InTime { get; set; }

        public string InChannelName { get; set; }

        public string OutPlate { get; set; }

        public string OutTime { get; set; }

        public string OutChannelName { get; set; }

        public string StayTime { get; set; }

        public string BusinessName { get; set; }

        public string Actual { get; set; }

        public string CashCost { get; set; }

        public string MobileCost { get; set; }

        public string FreeCost { get; set; }

        public string ElectronicCost { get; set; }

        public string TemporaryCost { get; set; }

        public string OtherCost { get; set; }

        public string OperateId { get; set; }

        public string OperateTime { get; set; }
    }
}
