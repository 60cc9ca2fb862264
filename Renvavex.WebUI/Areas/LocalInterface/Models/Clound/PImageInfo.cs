/*
 * Pairs a record id with its in and out image strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class PImageInfo
    {

        public string RecordId { get; set; }
        public string InImage { get; set; }
        public string OutImage { get; set; }
    }
}
