/*
 * Kind of document issued: Invoice 1 or Receipt 2.
 */
namespace Renvavex.Generic.Enum
{
    public enum InvoiceType
    {
        Invoice = 1,
        Receipt = 2
    }
}
