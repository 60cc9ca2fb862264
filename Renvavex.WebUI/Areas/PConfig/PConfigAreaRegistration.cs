/*
 * Registers the PConfig MVC area, routing PConfig/{controller}/{action}/{id} to this area's
 * controllers, with action defaulting to Index.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PConfig
{
    public class PConfigAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "PConfig";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The namespace array limits controller lookup to the area's controllers namespace.
            context.MapRoute(
                "PConfig_default",
                "PConfig/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new string[] { "Renvavex.WebUI.Areas.PConfig.Controllers" }
            );
        }
    }
}
