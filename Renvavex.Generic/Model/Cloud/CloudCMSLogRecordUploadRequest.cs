/*
 * Upload payload: a park identifier plus the list of log records to send.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Model.Cloud
{
    public class CloudCMSLogRecordUploadRequest
    {
        public string parkID { get; set; }
        public List<CloudCMSLogRecordInfo> parkingLogDetails { set; get; }
    }
}
