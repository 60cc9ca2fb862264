/*
 * Holds one scan at exit for a record: park, plate, channel, OpenId and remark. Accounts is a
 * float that defaults to 0.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class OutScanrecord
    {

        public string ParkId { get; set; }
        public string RecordId { get; set; }
        public string PlateNo { get; set; }
        public string Channel { get; set; }
        public float Accounts { get; set; }
        public string OpenId { get; set; }
        public string Remark { get; set; }

    }
}
