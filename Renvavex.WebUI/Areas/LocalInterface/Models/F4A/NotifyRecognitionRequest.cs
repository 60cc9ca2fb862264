/*
 * Models a recognition notification: a plate reading with its confidence, frame and time, full and
 * small images with their lengths, and space, lock and light status. BDTime carries the capture
 * time split into separate string parts.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.F4A
{
    public class BDTime
    {
        public string BDTDay { get; set; }
        public string BDTHour { get; set; }
        public string BDTMin { get; set; }
        public string BDTMon { get; set; }
        public string BDTSec { get; set; }
        public string BDTYear { get; set; }
    }
    public class NotifyRecognitionRequest
    {
        public BDTime BDTime { get; set; }
        /// <summary>
        /// Image lengths appear twice, once as strings and once as ints, and nothing here checks
        /// them against the base64 data.
        /// </summary>
        public string Base64ImageLength { get; set; }
        public string Base64SmallImageLength { get; set; }
        public string Confidence { get; set; }
        public string FrameIndex { get; set; }
        public string FrameName { get; set; }
        public string ImageData { get; set; }
        public int ImageDataLength { get; set; }
        public string License { get; set; }
        public int LiceseType { get; set; }
        public int vehicle_type { get; set; }
        public int OccupyLine { get; set; }
        public int ParkingStatus { get; set; }
        public string SmallImageData { get; set; }
        public int SmallImageLength { get; set; }
        public int TriggerType { get; set; }
        public string Type { get; set; }
        public int frame_status { get; set; }
        public string ibeacon { get; set; }
        public string led_color { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword lock serve as the property name, so it binds to a field
        /// named lock.
        /// </summary>
        public string @lock { get; set; }
        public string s_addr { get; set; }
        public string sn { get; set; }
        public int vacant { get; set; }
        public int wl { get; set; }
        public int new_energy_park_space { get; set; }
    }
}
