/*
 * How a coupon print is requested: self request 1 or authorized 2.
 */
namespace Renvavex.Generic.Enum
{
    public enum CouponRequestType
    {
        SelfRequestToPrint = 1,
        AuthorizedToPrint = 2
    }
}
