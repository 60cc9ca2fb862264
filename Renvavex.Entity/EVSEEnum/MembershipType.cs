namespace Renvavex.Entity.EVSEEnum
{
    /// <summary>
    /// 充电设施到的会员类型
    /// </summary>
    public enum MembershipType
    {
        /// <summary>
        /// 酒店用户充电设施到的会员类型
        /// </summary>
        amo8ea
    }
}
