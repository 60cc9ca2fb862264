/*
 * Registers the Display MVC area, so that URLs of the form Display/{controller}/{action}/{id}
 * reach controllers in this area's Controllers namespace. Index is the default action and id is
 * optional.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Display
{
    public class DisplayAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Display";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Display_default",
                "Display/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[]{ "Renvavex.WebUI.Areas.Display.Controllers" }
            );
        }
    }
}
