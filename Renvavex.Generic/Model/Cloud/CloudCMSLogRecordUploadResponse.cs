/*
 * Upload reply carrying a numeric code, a message, string data and a total count.
 */
namespace Renvavex.Generic.Model.Cloud
{
    public class CloudCMSLogRecordUploadResponse
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Data { get; set; }
        public int Total { get; set; }
    }
}
