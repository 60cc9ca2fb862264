/*
 * Maps keys 1 to 3, the DiscountLimitType_ values after None, to unit labels; 0 has no entry.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Map
{
    public class DiscountLimitUnit
    {
        public DiscountLimitUnit()
        {
        }

        public static Dictionary<int, string> IntToStr = new Dictionary<int, string>()
        {
            { 1, "次" },
            { 2, "分" },
            { 3, "元" }
        };
    }
}
