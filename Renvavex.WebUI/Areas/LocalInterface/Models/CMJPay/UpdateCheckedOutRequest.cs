/*
 * Carries one parking record id with a checked-out image and its URL, all as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    public class UpdateCheckedOutRequest
    {
        public string parking_record_id { get; set; }
        public string checked_out_image { get; set; }
        public string checked_out_image_url { get; set; }
    }
}
