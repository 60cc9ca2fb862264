/*
 * Sets up the web application at start and stops the caption service at shutdown. Start creates
 * upload folders, registers areas, Web API routes and the default MVC route, then starts the
 * caption service. The service lives in a static field, so the same instance is started and
 * stopped.
 */
using System.IO;
using System.Net.Http.Formatting;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Renvavex.WebUI
{
    /// <summary>
    /// 程序启动: 区域, MVC 默认路由, Web API 路由 api/{controller}/{action} (JSON)
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        private static readonly Renvavex.Service.CaptionService captionService = new Renvavex.Service.CaptionService();

        protected void Application_Start()
        {
            // CreateDirectory does nothing when the folder already exists, so a restart is
            // harmless.
            Directory.CreateDirectory(HostingEnvironment.MapPath("~/Uploads/PDF/"));
            Directory.CreateDirectory(HostingEnvironment.MapPath("~/Uploads/File/"));
            // Areas are registered before the default route, so Report/... URLs hit the area route
            // first.
            AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(Register);
            // Keeps .axd handler requests away from MVC routing.
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // With no controller in the URL the site opens the Login page.
            RouteTable.Routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Login", action = "Index", id = UrlParameter.Optional },
                new[] { "Renvavex.WebUI.Controllers" }
            );
            captionService.StartCaptionService();
        }

        protected void Application_End()
        {
            captionService.StopCaptionService();
        }

        public static void Register(HttpConfiguration config)
        {
            // Action is taken from the URL, not from the HTTP verb.
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}");
            // Clearing the formatters drops XML, so Web API reads and writes only JSON and
            // form-encoded data.
            config.Formatters.Clear();
            config.Formatters.Add(new JsonMediaTypeFormatter());
            config.Formatters.Add(new FormUrlEncodedMediaTypeFormatter());
        }
    }
}
