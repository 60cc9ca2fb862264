/*
 * Maps one row of the y_platformmember table through SqlSugar attributes, linking a member account
 * on an outside platform, identified by PlatformId and MemberId, to a plate and contact details,
 * with state, update and creation times.
 */
using SqlSugar;
using System;

namespace Renvavex.Entity.FCar
{
    /// <summary>
    /// Id is a string primary key with no IsIdentity, so it must be set before insert; every other
    /// column is nullable, so a row can hold only the key.
    /// </summary>
    [SugarTable("y_platformmember")]
    public class PlatformMember : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }
        /// <summary>
        /// 平台来源（1-官方小程序，2-支付宝，3-携引擎，4-子系统，5-云停车，100-自动获取）
        /// </summary>
        [SugarColumn(ColumnName = "PlatformId")]
        public int? PlatformId { get; set; }
        /// <summary>
        /// 平台会员编号
        /// </summary>
        [SugarColumn(ColumnName = "MemberId")]
        public string MemberId { get; set; }
        /// <summary>
        /// 车牌号(车牌|2)
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        [SugarColumn(ColumnName = "PhoneNo")]
        public string PhoneNo { get; set; }
        /// <summary>
        /// 邮箱地址
        /// </summary>
        [SugarColumn(ColumnName = "MailBox")]
        public string MailBox { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime? UpdateTime { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// Remark has no ignore flag, so it is read and written with the other columns.
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
