/*
 * Registers the Highways MVC area, so that URLs of the form Highways/{controller}/{action}/{id}
 * reach controllers in this area's Controllers namespace. Index is the default action and id is
 * optional.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Highways
{
    public class HighwaysAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Highways";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Highways_default",
                "Highways/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[]{ "Renvavex.WebUI.Areas.Highways.Controllers" }
            );
        }
    }
}
