/*
 * Summary row for a park over a date range: a type, a data type, a money total and a count.
 */
using System;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class ParkingRecordSummary
    {
        
        public string ParkId { get; set; }

        public string BeginDate { get; set; }

        public string EndDate { get; set; }

        public int Type { get; set; } = 0;

        public int DataType { get; set; } = 0;

        public string DataTypeName { get; set; }

        /// <summary>
        /// The 0f float literal widens to double 0, and these initialisers only restate the default
        /// values.
        /// </summary>
        public double Money { get; set; } = 0f;

        public int Count { get; set; } = 0;

        public string Name { get; set; }

        public string CreateDate { get; set; }
    }
}
