/*
 * Handles operator sign-in and the signed-in home page. A valid post stores the operator through
 * OperatorProvider and redirects to Home/Index. HomeController uses LoginChecked, so without a
 * stored operator its pages send the browser back to Login/Index.
 */
using Renvavex.Logic.Sys;
using Renvavex.Utility.Operator;
using Renvavex.WebUI.Filters;
using System.Web.Mvc;

namespace Renvavex.WebUI.Controllers
{
    /// <summary>
    /// 操作员登录 (与 ChargeClinet/Login 相同的校验)
    /// </summary>
    public class LoginController : Controller
    {
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Index(string userName, string password)
        {
            var user = new SysUserLogic().GetByUserName(userName);
            // A null result means the check failed; an unknown user name and a wrong password get
            // the same message.
            if (new SysUserLogOnLogic().CheckPassword(user, password) == null)
            {
                ViewBag.Message = "帳號或密碼錯誤";
                return View();
            }
            // Only after this call does OperatorProvider.Instance.Current become non-null, which
            // LoginCheckedAttribute relies on.
            OperatorProvider.Instance.AddCurrent(new OperatorModel { UserId = user.Id, Account = user.Account, DepartmentId = user.DepartmentId });
            return Redirect("~/Home/Index");
        }
    }

    /// <summary>
    /// 登录后的首页: 各区域页面的链接
    /// </summary>
    [LoginChecked(true)]
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
