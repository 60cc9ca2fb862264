/*
 * Notification events: vehicles held at entrance or exit as 1 and 2, payment-station events from
 * 300 to 309, then three aliases.
 */
namespace Renvavex.Generic.Enum
{
    public enum NotifyEventType
    {
        VehicleHangAtEntrance = 1,
        VehicleHangAtExit = 2,
        ApsEInvoiceAllocationGetSuccess = 300,
        ApsEInvoiceAllocationGetFailed = 301,
        ApsEInvoiceAllocationBelowSafetyQuantity = 302,
        ApsPrinter1PaperShortage = 303,
        ApsPrinter2PaperShortage = 304,
        ApsCoin5BelowSafetyQuantity = 305,
        ApsCoin10BelowSafetyQuantity = 306,
        ApsCoin50BelowSafetyQuantity = 307,
        ApsBill100BelowSafetyQuantity = 308,
        ApsEInvoiceDuplicateIssuance = 309,
        /// <summary>
        /// Aliases share values, so CarEntrance equals VehicleHangAtEntrance (1) and the last two
        /// both equal 300.
        /// </summary>
        CarEntrance = VehicleHangAtEntrance,
        InvoiceAllocation = ApsEInvoiceAllocationGetSuccess,
        取得配號 = ApsEInvoiceAllocationGetSuccess
    }
}
