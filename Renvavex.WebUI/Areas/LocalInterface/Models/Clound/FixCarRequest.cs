/*
 * Request to register a fixed vehicle: owner details, car and business type codes, a validity
 * window and flags.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class FixCarRequest
    {
        public string PlateNo { get; set; }
        public string OrgId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Brand { get; set; }
        public string PlaceNum { get; set; }
        /// <summary>
        /// CarType, BusinessType, BlackWhite and the later flags are non-nullable ints, so they
        /// send 0 when left unset.
        /// </summary>
        public int CarType { get; set; }
        public int BusinessType { get; set; }
        public string BeginTime { get; set; }
        public string EndTime { get; set; }
        public string Remark { get; set; }
        public int BlackWhite { get; set; }
        public string CreateId { get; set; }

        public int GenerateEntranceRecord { get; set; }
        public int DeviceType { get; set; }
        public string Operator { get; set; }


    }
}
