/*
 * Maps one CMS log event to a row of r_cmslogrecord through SqlSugar, linking it to a parking or
 * charging record, a lane and a device. CloudExecutor.UploadCMSLogRecord reads these rows in
 * ascending cmsLogRecordID order and sends them to the cloud, so the identity key also serves as
 * the upload cursor. The last four properties are marked IsIgnore and only hold display text that
 * callers fill in.
 */
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using SqlSugar;
using System;

namespace Renvavex.Entity.CMS
{
    /// <summary>
    /// CMS 日志记录
    /// </summary>
    [SugarTable("r_cmslogrecord")]
    public class CMSLogRecord : ModelContext
    {
        /// <summary>
        /// The database assigns this on insert. The cloud upload selects rows whose ID is above the
        /// last ID it stored, so this value decides what is sent next.
        /// </summary>
        [SugarColumn(ColumnName = "cmsLogRecordID", IsPrimaryKey = true, IsIdentity = true)]
        public long cmsLogRecordID { get; set; }
        [SugarColumn(ColumnName = "parkingRecordID")]
        public string parkingRecordID { get; set; }
        [SugarColumn(ColumnName = "chargingRecordID")]
        public string chargingRecordID { get; set; }
        /// <summary>
        /// BusinessType resolves to Renvavex.Generic.Enum, not to the MobilePay enum of the same
        /// name, because the MobilePay namespace is not imported here.
        /// </summary>
        [SugarColumn(ColumnName = "businessType")]
        public BusinessType businessType { get; set; }
        [SugarColumn(ColumnName = "identifier")]
        public string identifier { get; set; }
        [SugarColumn(ColumnName = "identifierType")]
        public IdentifierType identifierType { get; set; }
        [SugarColumn(ColumnName = "logAt")]
        public DateTime logAt { get; set; }
        [SugarColumn(ColumnName = "solutionType")]
        public SolutionType solutionType { get; set; }
        [SugarColumn(ColumnName = "cmsLogType")]
        public CMSLogType cmsLogType { get; set; }
        [SugarColumn(ColumnName = "cmsLogLevel")]
        public CMSLogLevel cmsLogLevel { get; set; }
        [SugarColumn(ColumnName = "cmsEventType")]
        public CMSGenericEventType cmsEventType { get; set; }
        [SugarColumn(ColumnName = "cmsEventMsg")]
        public string cmsEventMsg { get; set; }
        [SugarColumn(ColumnName = "logData")]
        public string logData { get; set; }
        [SugarColumn(ColumnName = "laneID")]
        public int laneID { get; set; }
        /// <summary>
        /// Stored as a raw int, unlike deviceType, which is mapped to an enum.
        /// </summary>
        [SugarColumn(ColumnName = "laneType")]
        public int laneType { get; set; }
        [SugarColumn(ColumnName = "deviceType")]
        public GenericDeviceType deviceType { get; set; }
        [SugarColumn(ColumnName = "deviceSerial")]
        public string deviceSerial { get; set; }
        [SugarColumn(ColumnName = "deviceName")]
        public string deviceName { get; set; }
        [SugarColumn(ColumnName = "confirmed")]
        public short confirmed { get; set; }
        /// <summary>
        /// Resolves the same way as businessType: this is Renvavex.Generic.Enum.PayType, not
        /// Renvavex.Entity.MobilePay.PayType.
        /// </summary>
        [SugarColumn(ColumnName = "payType")]
        public PayType payType { get; set; }
        [SugarColumn(ColumnName = "alarm")]
        public int alarm { get; set; }

        /// <summary>
        /// SqlSugar neither reads nor writes this property or the three after it. They stay null
        /// unless code fills them after a query, for example a lane name looked up from laneID.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string laneName { get; set; }
        [SugarColumn(IsIgnore = true)]
        public string deviceTypeName { get; set; }
        [SugarColumn(IsIgnore = true)]
        public string businessTypeName { get; set; }
        [SugarColumn(IsIgnore = true)]
        public string payTypeName { get; set; }
    }
}
