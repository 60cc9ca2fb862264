/*
 * Pairs a record id with a plate number, both strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class NoPlateResult
    {
        public string recordId { get; set; }
        public string plateNo { get; set; }
    }
}
