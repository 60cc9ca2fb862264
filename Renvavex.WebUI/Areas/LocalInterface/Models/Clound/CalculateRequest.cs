/*
 * Request body naming the plate and the record to calculate for.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class CalculateRequest
    {
        public string plateNo { get; set; }
        public string recordId { get; set; }
    }
}
