/*
 * Checks fixed lookup rules from Renvavex.Generic.Map and PayFunction. These cover pay type names
 * indexed by enum value, which pay types count as discounts, the app name and cloud host tables,
 * and the names of limit units, loop modes and recognition triggers.
 */
using Renvavex.Generic.Enum;
using Renvavex.Generic.Function;
using Renvavex.Generic.Map;
using PayTypeMap = Renvavex.Generic.Map.PayType;
using PayType = Renvavex.Generic.Enum.PayType;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// Rules of part 003 (Renvavex.Generic.Map and Function) that the reports and interfaces rest on
    /// </summary>
    public class GenericMapTests
    {
        [Fact]
        public void PayTypeNamesFollowThePayTypeEnumValues()
        {
            // IntToStr is keyed by the enum's int value, so each name must sit under its member's
            // number, and None has no entry at all.
            Assert.Equal("現金", PayTypeMap.IntToStr[(int)PayType.Cash]);
            Assert.Equal("台北 Pay", PayTypeMap.IntToStr[(int)PayType.TaipeiPay]);
            Assert.Equal("悠遊卡", PayTypeMap.IntToStr[(int)PayType.EasyCard]);
            Assert.Equal("電子發票折抵", PayTypeMap.IntToStr[(int)PayType.PrintedEInvoiceDiscount]);
            Assert.False(PayTypeMap.IntToStr.ContainsKey((int)PayType.None));
        }

        [Fact]
        public void OnlyDiscountPayTypesCountAsDiscount()
        {
            Assert.True(PayFunction.IsDiscountType(PayType.Discount));
            Assert.True(PayFunction.IsDiscountType(PayType.EDiscountDuration));
            Assert.True(PayFunction.IsDiscountType(PayType.EvbelioPrintedBusinessTypeCoupon));
            Assert.False(PayFunction.IsDiscountType(PayType.Cash));
            Assert.False(PayFunction.IsDiscountType(PayType.CreditCard));
            Assert.False(PayFunction.IsDiscountType(PayType.Unknown));
        }

        [Fact]
        public void AppMapNamesAndHostsCoverTheCloudApps()
        {
            Assert.Equal("ElvaRa", AppMap.AppTypeToName[AppType.ElvaRa]);
            Assert.Equal("PklotApp", AppMap.AppTypeToName[AppType.Pklot]);
            // The key collections are compared as sequences, so the test and production host
            // tables must list the same app types in the same order.
            Assert.Equal(AppMap.AppTypeToProdCloudAPIHost.Keys, AppMap.AppTypeToTestCloudAPIHost.Keys);
        }

        [Fact]
        public void UnitLoopAndRecognitionCodesReadAsTheirNames()
        {
            Assert.Equal("次", DiscountLimitUnit.IntToStr[1]);
            Assert.Equal("分", DiscountLimitUnit.IntToStr[2]);
            Assert.Equal("元", DiscountLimitUnit.IntToStr[3]);
            Assert.Equal("純虛擬線圈模式", LoopMode.IntToStr[1]);
            Assert.Equal("實體線圈模式 (入口用)", LoopMode.IntToStr[3]);
            Assert.Equal("車牌觸發", RecognizeType.IntToStr[4]);
            Assert.Equal("人工手動觸發", RecognizeType.IntToStr[2]);
        }
    }
}
