/*
 * Describes a charge box by its identifiers, slot and station, along with its capability and an
 * array of the connector kinds it offers.
 */
using Renvavex.Entity.EVSEEnum;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.EVSE
{
    public class ChargeBoxInfo
    {
        public string brand { get; set; }
        public string uniqueChargeBoxID { get; set; }
        public int localChargeBoxID { get; set; }
        public int slotID { get; set; }
        public string chargeStationID { get; set; } 
        public double capability { get; set; }
        public ConnectorType[] availableConnectorType { get; set; }
        public ChargeBoxType chargeBoxType { get; set; }
    }
}
