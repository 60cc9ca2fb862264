namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// Ajax 返回 {state, message, data}
    /// </summary>
    public class AjaxResult
    {
        public AjaxResult(ResultType state, string message, object data)
        {
            // The enum is stored by name, so the JSON carries "success" rather than 1. Renaming a
            // member changes the value sent.
            this.state = state.ToString();
            this.message = message;
            this.data = data;
        }

        /// <summary>
        /// 状态 (ResultType 名称)
        /// </summary>
        public string state { get; set; }

        public string message { get; set; }

        public object data { get; set; }
    }

    /// <summary>
    /// 返回状态
    /// </summary>
    public enum ResultType
    {
        info,
        success,
        warning,
        error
    }
}
