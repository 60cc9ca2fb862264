/*
 * Classifies payment types: a value counts as a discount only when it matches one of the cases
 * listed in IsDiscountType.
 */
using Renvavex.Generic.Enum;

namespace Renvavex.Generic.Function
{
    public class PayFunction
    {
        /// <summary>
        /// Every listed case falls through to the same true result; a newly added discount kind
        /// reports false until it gets a case here.
        /// </summary>
        public static bool IsDiscountType(PayType payType)
        {
            switch (payType)
            {
                case PayType.Discount:
                case PayType.EDiscountCash:
                case PayType.EDiscountDuration:
                case PayType.CreditCardPointDiscount:
                case PayType.CreditCardFreeTimeDiscount:
                case PayType.EvbelioPrintedCoupon:
                case PayType.PXMartDurationDiscount:
                case PayType.PrintedEInvoiceDiscount:
                case PayType.EvbelioPrintedPriceCoupon:
                case PayType.EvbelioPrintedDurationCoupon:
                case PayType.EvbelioPrintedBusinessTypeCoupon:
                    return true;
                // Any other value, including a number with no named member, lands here and yields
                // false.
                default:
                    return false;
            }
        }
    }
}
