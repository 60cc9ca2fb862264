/*
 * Action filter that sends the browser to the login page when checking is on and no operator is
 * signed in.
 */
using Renvavex.Utility.Operator;
using System.Web.Mvc;

namespace Renvavex.WebUI.Filters
{
    /// <summary>
    /// 登录检查: 未登录时转到登录页
    /// </summary>
    public class LoginCheckedAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// When false, the filter does nothing, so a class or action can opt out.
        /// </summary>
        private readonly bool check;

        public LoginCheckedAttribute(bool check = true)
        {
            this.check = check;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (check && OperatorProvider.Instance.Current == null)
            {
                // Setting Result stops the action from running and returns the redirect instead.
                filterContext.Result = new RedirectResult("~/Login/Index");
            }
        }
    }
}
