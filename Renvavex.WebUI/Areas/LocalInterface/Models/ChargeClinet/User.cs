/*
 * Holds a user's identifier, account name and real name, without behavior.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class User
    {
        public string Id { get; set; }

        public string Account { get; set; }

        public string RealName { get; set; }
    }
}
