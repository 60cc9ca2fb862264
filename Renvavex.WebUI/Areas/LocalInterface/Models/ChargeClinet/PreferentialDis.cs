/*
 * Carries one discount entry with no logic of its own: an integer type, the record and plate it
 * targets, voucher details, operator, device and organization.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 优免信息
    /// </summary>
    public class PreferentialDis
    {
        public int OType { get; set; }

        public string RecordId { get; set; }

        public string Plate { get; set; }

        public string VouchersId { get; set; }

        /// <summary>
        /// Voucher amount and count are held as strings, not numbers.
        /// </summary>
        public string VouchersAmount { get; set; }

        public string VouchersNum { get; set; }

        public string OperateName { get; set; }

        public string EquipmentNo { get; set; }
        public string Remark { get; set; }

        public string OrgId { get; set; }
    }
}
