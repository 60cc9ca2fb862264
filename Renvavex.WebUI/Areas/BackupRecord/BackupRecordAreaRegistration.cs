/*
 * Registers the BackupRecord MVC area, so that URLs of the form
 * BackupRecord/{controller}/{action}/{id} reach controllers in this area's Controllers namespace.
 * Index is the default action and id is optional.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.BackupRecord
{
    public class BackupRecordAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "BackupRecord";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "BackupRecord_default",
                "BackupRecord/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[]{ "Renvavex.WebUI.Areas.BackupRecord.Controllers" }
            );
        }
    }
}
