using System;
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// 通知方式配置表
    /// </summary>
    [SugarTable("p_notifyconfig")]
    public class NotifyConfig : ModelContext
    {
        /// <summary>
        /// 通知方式配置ID，自增不用管
        /// </summary>
        [SugarColumn(ColumnName = "NotifyConfigID", IsPrimaryKey = true, IsIdentity = true)]
        public int NotifyConfigID { get; set; }

        /// <summary>
        /// 通知方式配置名称
        /// </summary>
        [SugarColumn(ColumnName = "NotifyConfigName")]
        public string NotifyConfigName { get; set; }

        /// <summary>
        /// 通知方式
        /// </summary>
        [SugarColumn(ColumnName = "NotifyType")]
        public Generic.Enum.NotifyType NotifyType { get; set; }

        /// <summary>
        /// 发送者
        /// </summary>
        [SugarColumn(ColumnName = "Sender")]
        public string Sender { get; set; }

        /// <summary>
        /// 发送者登录密码
        /// </summary>
        [SugarColumn(ColumnName = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// 接收者
        /// </summary>
        [SugarColumn(ColumnName = "Receiver")]
        public string Receiver { get; set; }

        /// <summary>
        /// 是否已经启用
        /// </summary>
        [SugarColumn(ColumnName = "Activated")]
        public int Activated { get; set; }
    }
}
