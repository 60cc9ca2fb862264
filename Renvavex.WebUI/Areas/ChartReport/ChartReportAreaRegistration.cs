/*
 * Registers the ChartReport MVC area, so that URLs of the form
 * ChartReport/{controller}/{action}/{id} reach controllers in this area's Controllers namespace.
 * Index is the default action and id is optional.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.ChartReport
{
    public class ChartReportAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "ChartReport";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "ChartReport_default",
                "ChartReport/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "Renvavex.WebUI.Areas.ChartReport.Controllers" }
            );
        }
    }
}
