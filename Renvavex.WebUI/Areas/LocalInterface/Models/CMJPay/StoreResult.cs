/*
 * Holds a store's id and name, both kept as plain strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    public class StoreResult
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
