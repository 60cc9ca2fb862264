namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// 接口返回 {code, msg}
    /// </summary>
    public class ApiResultModel<T1, T2>
    {
        public ApiResultModel(T1 code, T2 msg)
        {
            this.code = code;
            this.msg = msg;
        }

        /// <summary>
        /// Lowercase property names are the JSON names, because JsonHelper keeps names as written.
        /// </summary>
        public T1 code { get; set; }

        public T2 msg { get; set; }
    }

    /// <summary>
    /// 接口返回 {code, msg, data}
    /// </summary>
    public class ApiResultModel<T1, T2, T3> : ApiResultModel<T1, T2>
    {
        public ApiResultModel(T1 code, T2 msg, T3 data) : base(code, msg)
        {
            this.data = data;
        }

        public T3 data { get; set; }
    }

    /// <summary>
    /// 失败返回 {code, msg}
    /// </summary>
    public class ApiFaileResult<T1, T2> : ApiResultModel<T1, T2>
    {
        /// <summary>
        /// This adds no members; only the type name marks the result as a failure.
        /// </summary>
        public ApiFaileResult(T1 code, T2 msg) : base(code, msg)
        {
        }
    }

    /// <summary>
    /// 成功返回 {code, msg, data}
    /// </summary>
    public class ApiSuccessResult<T1, T2, T3> : ApiResultModel<T1, T2, T3>
    {
        /// <summary>
        /// This adds no members; only the type name marks the result as a success.
        /// </summary>
        public ApiSuccessResult(T1 code, T2 msg, T3 data) : base(code, msg, data)
        {
        }
    }

    /// <summary>
    /// 返回 {code, msg, resultStr}
    /// </summary>
    public class ApiResulStr
    {
        public int code { get; set; }

        public string msg { get; set; }

        public string resultStr { get; set; }
    }
}
