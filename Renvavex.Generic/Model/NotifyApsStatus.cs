/*
 * Defines status reports about APS devices: coin and bill counts, printer availability and
 * remaining stock, invoice allocation state, and a failure report keyed by year and ym. Each
 * report has its own status, message and code reply.
 */
using Renvavex.Generic.Enum;

namespace Renvavex.Generic.Model
{
	/// <summary>
	/// APSCoinStatus counts only four denominations, while NotifyApsStatusRequest adds Bill200,
	/// Bill500 and Bill1000. The counts are plain ints with no lower bound.
	/// </summary>
	public class APSCoinStatus
    {
		public int Coin5 { get; set; }
		public int Coin10 { get; set; }
		public int Coin50 { get; set; }
		public int Bill100 { get; set; }
		public string APSName { get; set; }
		public int APSID { get; set; }
    }

	public class ApsStatus
	{
        
    }

	public class NotifyInvoiceAllocationStatusRequest
	{
		/// <summary>
		/// Status resolves to the InvoiceAllocationStatus class declared in this same namespace,
		/// not to anything imported from Renvavex.Generic.Enum, because members of the enclosing
		/// namespace are found before using directives.
		/// </summary>
		public InvoiceAllocationStatus Status { get; set; }
		public InvoiceAllocationStatusCode StatusCode { get; set; }
		public int Id { get; set; }
		public string SN { get; set; }
		/// <summary>
		/// Apart from Status, StatusCode and Dep, the fields match
		/// AddInvoiceAllocationRecordRequest in name and type.
		/// </summary>
		public string Dep { get; set; }
		public string PosID { get; set; }
		public string YM { get; set; }
		public string InvoiceHD { get; set; }
		public string SNo { get; set; }
		public string ENo { get; set; }
		public int Qty { get; set; }
		public string Flag { get; set; }
		public string FMT { get; set; }
		public string NOW { get; set; }
		public string Remark { get; set; }
	}

	public class NotifyInvoiceAllocationStatusResponse
	{

		public string status { get; set; }
		public string message { get; set; }
		public int code { get; set; }
	}

	public class NotifyApsStatusRequest
	{
		//目前印表機是兩台都可用
		//可用的話 ID = 1
		//不可用的話 ID = -1
		//請現場給兩個數字當參數, 例如 1 1, 
		//此時目前呼叫的值為 {"PrinterEnable1":true,"PrinterEnable2":true}
		public int PosID { get; set; }
		public bool PrinterEnable1 { get; set; }
		public bool PrinterEnable2 { get; set; }
		//剩下的份量
		public int PrinterRemain1 { get; set; }
		public int PrinterRemain2 { get; set; }
		//目前Query的列印機
		public int CurrentPrinterID { get; set; }
		//目前Query的發票種類 0為未知/未登入 1為一般 2為載具
		public InvoiceType CurrentInvoiceType { get; set; }
		//遇到這個列印機時，預設的發票種類
		public InvoiceType ExpectedInvoiceType { get; set; }
		//目前發出的警告
		public ApsAlarmType Alarm { get; set; }
		public int Coin5 { get; set; }
		public int Coin10 { get; set; }
		public int Coin50 { get; set; }
		public int Bill100 { get; set; }
		public int Bill200 { get; set; }
		public int Bill500 { get; set; }
		public int Bill1000 { get; set; }
	}

	public class NotifyApsStatusResponse
	{
		public string status { get; set; }
		public string message { get; set; }
		public int code { get; set; }

	}

	public class NotifyInvoiceStatusResponse
	{
		public string status { get; set; }
		public string message { get; set; }
		public int code { get; set; }
	}

	/// <summary>
	/// This request carries both year and ym as ints, plus a message and code of its own.
	/// </summary>
	public class NotifyInvoiceGetFailedRequest
	{
		public int year { get; set; }
		public int ym { get; set; }
		public string message { get; set; }
		public int code { get; set; }
	}

	public class NotifyInvoiceGetFailedResponse
	{
		public string status { get; set; }
		public int code { get; set; }
		public string message { get; set; }

	}
}
