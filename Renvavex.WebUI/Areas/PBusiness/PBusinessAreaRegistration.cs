/*
 * Registers the PBusiness MVC area with one route, so a URL such as PBusiness/BusinessType/Form
 * reaches BusinessTypeController.Form.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PBusiness
{
    public class PBusinessAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "PBusiness";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The action defaults to Index and id is optional. The namespace argument limits
            // controller lookup to this area's controllers.
            context.MapRoute(
                "PBusiness_default",
                "PBusiness/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                 new[] { "Renvavex.WebUI.Areas.PBusiness.Controllers" }
            );
        }
    }
}
