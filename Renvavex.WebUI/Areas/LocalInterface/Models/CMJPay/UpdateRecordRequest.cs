/*
 * Carries check-in details for one parking record: time, plate number, image and image URL. Every
 * field is a string, with no parsing or checks.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    public class UpdateRecordRequest
    {
        public string parking_record_id { get; set; }
        public string checked_in_at { get; set; }
        public string plate_number { get; set; }
        public string checked_in_image { get; set; }
        public string checked_in_image_url { get; set; }
    }
}
