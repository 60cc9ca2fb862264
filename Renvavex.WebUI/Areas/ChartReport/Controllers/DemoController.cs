/*
 * Serves the ChartReport area's Demo page by returning its default view, with no model data.
 */
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.ChartReport.Controllers
{
    public class DemoController : Controller
    {
        // GET: /ChartReport/Demo/
        public ActionResult Index()
        {
            return View();
        }
    }
}
