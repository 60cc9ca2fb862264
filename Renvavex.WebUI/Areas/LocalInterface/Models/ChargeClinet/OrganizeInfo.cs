/*
 * Plain data holder pairing an organization's full name with its identifier.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class OrganizeInfo
    {
        public string FullName { get; set; }
        public string Id { get; set; }
    }
}
