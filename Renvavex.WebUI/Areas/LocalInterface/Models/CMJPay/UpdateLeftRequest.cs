/*
 * Pairs a parking record id with a left_at time kept as a string and the left image plus its URL.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    public class UpdateLeftRequest
    {
        public string parking_record_id { get; set; }
        public string left_at { get; set; }
        public string left_image { get; set; }
        public string left_image_url { get; set; }
    }
}
