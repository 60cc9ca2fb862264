/*
 * Pairs one parking record with an open_gate string for a response.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    public class RecordResponses
    {
        public ParkingRecordResult data { get; set; }
        public string open_gate { get; set; }
     

    }

    
}
