/*
 * Summary row for a park with a date and a date range, operation and data types, an amount, an
 * optional count and an abstract.
 */
using Renvavex.Logic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class RecordsummaryInfo
    {

        public string ParkId { get; set; }
        public string Date { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }

        public int OperateType { get; set; }

        public int DataType { get; set; }
        public string DataTypeName { get; set; }

        public double Amount { get; set; }

        /// <summary>
        /// Count is nullable, while OperateType, DataType and Amount default to 0.
        /// </summary>
        public int? Count { get; set; }

        public string OperateName { get; set; }

        public string Abstract { get; set; }

        public string CreateDate { get; set; }
    }
}
