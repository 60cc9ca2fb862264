/*
 * Maps recognition trigger numbers to display labels.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Map
{
    public class RecognizeType
    {
        public RecognizeType()
        {
        }

        /// <summary>
        /// Only keys 1, 2, 4, 8 and 11 exist; any other number throws through the indexer.
        /// </summary>
        public static Dictionary<int, string> IntToStr = new Dictionary<int, string>()
        {
            { 1, "InOutRecordADD 觸發" },
            { 4, "車牌觸發" },
            { 8, "虛擬線圈觸發" },
            { 11, "線圈觸發" },
            { 2, "人工手動觸發" },
        };
    }
}
