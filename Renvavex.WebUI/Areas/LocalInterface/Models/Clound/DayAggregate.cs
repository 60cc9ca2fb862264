/*
 * One day's aggregate row for a park, with Accounts, PaySum and PayCount all kept as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class DayAggregate
    {
        public string ParkId { get; set; }

        public string Type { get; set; }

        public string TypeName { get; set; }

        public string OperateName { get; set; }

        public string Accounts { get; set; }

        public string PaySum { get; set; }

        public string PayCount { get; set; }
    }
}
