namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 人工放行，人工授权
    /// </summary>
    public class ManualRecord
    {
        /// <summary>
        /// 设备编号（扫码枪不用传,扫码枪出场授权时，传空）
        /// </summary>
        public string EquipmentNo { get; set; }

        /// <summary>
        /// 进出场流水号
        /// </summary>

        public string InOutNum { get; set; }

        /// <summary>
        /// 显示流水号（出场授权才有，其他情况传空）
        /// </summary>
        public string LogId { get; set; }

        /// <summary>
        /// 车牌号码(扫码枪  提示输入车牌)
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 免费类型（抬杆放行可不传，出场授权必须传）
        /// </summary>
        public string FreeType { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 图片凭证
        /// </summary>
        public string Attachment { get; set; }

        /// <summary>
        /// 放行类型 （1-人工放行，2-优免授权，3,出场授权）
        /// </summary>
        public int? LogType { get; set; }
    }
}
