/*
 * Where a coupon is generated: central server 1 or pad 2.
 */
namespace Renvavex.Generic.Enum
{
    public enum CouponGenerateType
    {
        CentralServer = 1,
        Pad = 2
    }
}
