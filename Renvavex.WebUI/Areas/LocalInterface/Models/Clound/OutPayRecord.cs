/*
 * Bundles one OutRecord with its list of ParkingRecordPay rows.
 */
using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class OutPayRecord
    {
        public OutRecord OutRecord { get; set; }

        /// <summary>
        /// Stays null until set; no empty list is created.
        /// </summary>
        public List<ParkingRecordPay> PayRecord { get; set; }
    }
}
