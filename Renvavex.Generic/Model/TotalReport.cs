/*
 * Defines one row of an invoice report for a date string: the invoice number range, invoiced and
 * non-invoiced amounts and counts, and discount, request, paid and tax totals.
 */
namespace Renvavex.Generic.Model
{
	public class InvoiceReportRecord
	{
		public string date { get; set; }
		public string invoiceStart { get; set; }
		public string invoiceEnd { get; set; }
		public double invoiceAmount { get; set; }
		public double nonInvoiceAmount { get; set; }
		public double totalDiscountAmount { get; set; }
		public double totalRequestAmount { get; set; }
		public double totalPaidAmount { get; set; }
		public int invoiceCount { get; set; }
		public int nonInvoiceCount { get; set; }
		public int discountCount { get; set; }
		public double totalTaxAmount { get; set; }
	}
}
