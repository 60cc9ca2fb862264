/*
 * Registers the LocalInterface MVC area with one default route,
 * LocalInterface/{controller}/{action}/{id}. The action falls back to Index, the id may be left
 * out, and controllers are looked up only in the area's Controllers namespace.
 */
using System;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Renvavex.WebUI.Areas.LocalInterface
{
    /// <summary>
    /// 接口服务注册到区域
    /// </summary>
    public class LocalInterfaceAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "LocalInterface";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "LocalInterface_default",
                "LocalInterface/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "Renvavex.WebUI.Areas.LocalInterface.Controllers" }
            );
        }
    }
}
