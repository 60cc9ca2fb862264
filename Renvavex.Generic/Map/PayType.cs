/*
 * Maps payment type numbers 1 to 36 to display labels; any other number, 0 included, throws
 * through the indexer.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Map
{
    /// <summary>
    /// Shares its name with Renvavex.Generic.Enum.PayType, so code importing both namespaces must
    /// qualify which one it means.
    /// </summary>
    public class PayType
    {
        public PayType()
        {
        }

        /// <summary>
        /// Keys run without gaps from 1 to 36, so a new payment type takes key 37 to keep that
        /// range unbroken.
        /// </summary>
        public static Dictionary<int, string> IntToStr = new Dictionary<int, string>()
        {
            { 1, "現金" },
            { 2, "本地網頁折扣" },
            { 3, "車麻吉" },
            { 4, "台北 Pay" },
            { 5, "金額折扣券" },
            { 6, "時間折扣券" },
            { 7, "行動支付" },
            { 8, "積分支付" },
            { 9, "信用卡" },
            { 10, "ETC" },
            { 11, "月結" },
            { 12, "Line Pay" },
            { 13, "悠遊卡" },
            { 14, "Gardatia" },
            { 15, "和雲 Pay" },
            { 16, "停車大聲公" },
            { 17, "一卡通" },
            { 18, "信用卡紅利折抵" },
            { 19, "信用卡免費時數" },
            { 20, "愛金卡" },
            { 21, "有錢卡" },
            { 22, "全聯時數折扣" },
            { 23, "台灣 Pay" },
            { 24, "全支付" },
            { 25, "悠遊付" },
            { 26, "街口支付" },
            { 27, "全盈支付" },
            { 28, "支付寶" },
            { 29, "微信支付" },
            { 30, "Pi 拍錢包" },
            { 31, "橘子支付" },
            { 32, "iCashPay" },
            { 33, "花蓮好Q" },
            { 34, "雷e購" },
            { 35, "眾陽折扣券" },
            { 36, "電子發票折抵" },
        };
    }
}
