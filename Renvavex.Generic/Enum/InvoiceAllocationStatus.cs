/*
 * Allocation result: Failed 0, which is also the default, or Success 1.
 */
namespace Renvavex.Generic.Enum
{
    public enum InvoiceAllocationStatus
    {
        Failed = 0,
        Success = 1,
    }
}
