/*
 * Maps loop modes 1 to 9 to display labels; several modes share one label, so a label cannot be
 * turned back into a unique key.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Map
{
    public class LoopMode
    {
        public LoopMode()
        {
        }

        public static Dictionary<int, string> IntToStr = new Dictionary<int, string>()
        {
            { 1, "純虛擬線圈模式" },
            { 2, "虛擬線圈 || 車牌觸發 + 實體線圈 A (出口用)" },
            { 3, "實體線圈模式 (入口用)" },
            { 4, "尚未設定" },
            { 5, "尚未設定" },
            { 6, "B 線圈流程延遲寫入模式" },
            { 7, "尚未設定 / B 線圈流程延遲寫入模式" },
            { 8, "尚未設定" },
            { 9, "尚未設定" },
        };
    }
}
