/*
 * Defines the APS status query: an empty request, and a reply holding a count apsNum and a list of
 * per-device ApsStatusInfo entries.
 */
using Renvavex.Generic.Enum;
using System.Collections.Generic;

namespace Renvavex.Generic.Model
{
	public class GetApsStatusRequest
	{
	}

	public class ApsStatusInfo
	{
		public int ApsID { get; set; }
		public string ApsName { get; set; }
		public string InvoiceStart { get; set; }
		public string InvoiceEnd { get; set; }
		public string InvoiceCurrent { get; set; }
		public int InvoiceRemainNum { get; set; }
		//目前雲端正在執行的年月
		public string YM { get; set; }
		public bool PrinterEnable1 { get; set; }
		public bool PrinterEnable2 { get; set; }
		public int PrinterRemain1 { get; set; }
		public int PrinterRemain2 { get; set; }
		public int CurrentPrinterID { get; set; }
		public InvoiceType CurrentInvoiceType { get; set; }
		public InvoiceType ExpectedInvoiceType { get; set; }
		public ApsAlarmType ApsAlarmType { get; set; }
		public bool IsGetNextYM { get; set; }

	}

	public class GetApsStatusResponse
	{
		public int code { get; set; }
		public string status { get; set; }
		public string msg { get; set; }
		/// <summary>
		/// apsNum is set separately from apsStatus, so nothing here keeps it equal to the list's
		/// Count. apsStatus is null until it is assigned.
		/// </summary>
		public int apsNum { get; set; }
		public List<ApsStatusInfo> apsStatus { get; set; }

    }
}
