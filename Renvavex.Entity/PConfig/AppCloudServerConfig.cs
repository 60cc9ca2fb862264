using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// App 云平台帐号 (ElvaRa / Pklot)
    /// </summary>
    [SugarTable("p_appcloudserverconfig")]
    public class AppCloudServerConfig : ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }

        /// <summary>
        /// App 类型
        /// </summary>
        [SugarColumn(ColumnName = "AppType")]
        public Generic.Enum.AppType AppType { get; set; }

        /// <summary>
        /// 云平台分配的用户名
        /// </summary>
        [SugarColumn(ColumnName = "CloudUsername")]
        public string CloudUsername { get; set; }

        /// <summary>
        /// 云平台分配的密码
        /// </summary>
        [SugarColumn(ColumnName = "CloudPassword")]
        public string CloudPassword { get; set; }

        /// <summary>
        /// 站点 ID
        /// </summary>
        [SugarColumn(ColumnName = "SiteID")]
        public string SiteID { get; set; }
    }
}
