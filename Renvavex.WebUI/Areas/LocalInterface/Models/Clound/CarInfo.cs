/*
 * Describes one registered vehicle: owner and contact strings, plate and car codes, a validity
 * window and list flags.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class CarInfo
    {
        public string RecordId { get; set; }

        public string ParkId { get; set; }

        public string PlateNo { get; set; }

        public string Name { get; set; }

        public string CardNum { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string Brand { get; set; }

        /// <summary>
        /// The int codes here are nullable, so an absent value stays null instead of becoming 0.
        /// </summary>
        public int? Color { get; set; }

        public int? PlateType { get; set; }

        public string PlaceNum { get; set; }

        public int? CarType { get; set; }

        /// <summary>
        /// BusinessType is a string here but an int in FixCarRequest, so moving values between them
        /// needs a conversion.
        /// </summary>
        public string BusinessType { get; set; }

        /// <summary>
        /// 0非通用  1通用
        /// </summary>
        public int? Compatibility { get; set; }

        /// <summary>
        /// 是否可免费回场（0回场月票续费无优惠 1回场月票续费享受优惠 2回场续费无优惠且无免费入场记录  3 回场月票续费享受优惠且无免费入场记录）
        /// </summary>
        public int? RecyclingState { get; set; }
        /// <summary>
        /// BeginTime and EndTime are strings, so any comparison of the validity window must parse
        /// them first.
        /// </summary>
        public string BeginTime { get; set; }

        public string EndTime { get; set; }

        public string Remark { get; set; }

        public int? BlackWhite { get; set; }

        public string VipNo { get; set; }

        /// <summary>
        /// Stored as float, unlike the double or decimal money fields in the other models.
        /// </summary>
        public float? VipMoney { get; set; }

        public string CreateId { get; set; }

        public string CreateTime { get; set; }

        public string Channel { get; set; }

        public int? ChannelType { get; set; }

        public string HourPeriod { get; set; }

        public string OrgId { get; set; }

        public string UpdateId { get; set; }

        public string UpdateTime { get; set; }

        public string AverageType { get; set; }

        public string Area { get; set; }
    }
}
