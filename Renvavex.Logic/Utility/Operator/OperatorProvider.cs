using System.Web;

namespace Renvavex.Utility.Operator
{
    /// <summary>
    /// 当前登录操作员 (Session)
    /// </summary>
    public class OperatorProvider
    {
        private const string SessionKey = "RenvavexOperator";

        /// <summary>
        /// 实例
        /// </summary>
        public static OperatorProvider Instance { get; } = new OperatorProvider();

        /// <summary>
        /// 当前操作员, 未登录或无 HttpContext 时为 null
        /// </summary>
        public OperatorModel Current
        {
            // The null-conditional access returns null when there is no request or session,
            // instead of throwing.
            get { return HttpContext.Current?.Session?[SessionKey] as OperatorModel; }
        }

        /// <summary>
        /// 登录: 保存操作员
        /// </summary>
        public void AddCurrent(OperatorModel model)
        {
            // Unlike Current, this needs an active request with session state enabled.
            HttpContext.Current.Session[SessionKey] = model;
        }
    }

    /// <summary>
    /// 操作员
    /// </summary>
    public class OperatorModel
    {
        public string UserId { get; set; }

        public string Account { get; set; }

        public string DepartmentId { get; set; }
    }
}
