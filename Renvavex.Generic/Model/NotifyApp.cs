/*
 * Defines the payloads a parking site exchanges with the cloud for each vehicle: entry, exit and
 * payment notices, fee queries, transaction submission, barrier control, fixed-car contracts, and
 * bulk re-notify or reset of in/out record app status over a time range. Most requests carry an
 * AppType to identify the caller, and every response has the same status, message and code trio.
 * Times are strings, not DateTime, so their format is whatever the sender writes.
 */
using Renvavex.Generic.Enum;

namespace Renvavex.Generic.Model
{
	/// <summary>
	/// The entry notice adds entranceImageFile and note to the identifying fields. Either one stays
	/// null if it is not set.
	/// </summary>
	public class NotifyAppInRequest
    {
		//============================================================
		//appType         => 組＋編號，供雲端辨識用，例如: SNMP，APITCP+編號
		//siteID          => group id
		//identifier      => 車牌字串
		//identifierType  => 車牌型別
		//parkingRecordID => 車牌＋時間(UTC時區,到分，少秒)
		//enterAt         => 入場時間(UTC時區,到分，少秒)
		public AppType appType               { get; set; }
		public string  siteID                { get; set; }
		public string  identifier            { get; set; }
		public IdentifierType identifierType { get; set; }
		public string  parkingRecordID       { get; set; }
		public string  enterAt               { get; set; }
		public string  entranceImageFile     { get; set; }
		public string  note                  { get; set; }
	}

	public class NotifyAppInResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public string appMessage { get; set; }
		/// <summary>
		/// Unlike the exit and payment responses, the entry response also has appResponse next to
		/// appMessage.
		/// </summary>
		public string appResponse{ get; set; }
		public int    code       { get; set; }
	}

	/// <summary>
	/// The exit notice has the same identity fields as the entry notice plus leaveAt and
	/// exitImageFile. It has no amount fields at all.
	/// </summary>
	public class NotifyAppOutRequest
	{
		//============================================================
		//appType         => 組＋編號，供雲端辨識用，例如: SNMP，APITCP+編號
		//siteID          => group id
		//identifier      => 車牌字串
		//identifierType  => 車牌型別
		//parkingRecordID => 車牌＋時間(UTC時區,到分，少秒)
		//enterAt         => 入場時間(UTC時區,到分，少秒)
		//leaveAt         => 離場時間(UTC時區,到分，少秒)
		//出場時，不用給費用，因為沒有結帳過程
		public AppType appType                { get; set; }
		public string identifier              { get; set; }
		public IdentifierType identifierType  { get; set; }
		public string parkingRecordID         { get; set; }
		public string siteID                  { get; set; }
		public string enterAt                 { get; set; }
		public string leaveAt                 { get; set; }
		public string exitImageFile           { get; set; }
		public string note                    { get; set; }
	}

	public class NotifyAppOutResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public string appMessage { get; set; }
		public int    code       { get; set; }
	}

	/// <summary>
	/// The payment notice puts the parking record, charging session details and the amount
	/// breakdown in one object. Unlike the entry and exit notices, it has no identifierType.
	/// </summary>
	public class NotifyAppPaidRequest
	{
		//============================================================
		//appType         => 組＋編號，供雲端辨識用，例如: SNMP，APITCP+編號
		//siteID          => group id
		//identifier      => 車牌字串
		//parkingRecordID => 車牌＋時間(UTC時區,到分，少秒)
		//enterAt         => 入場時間(UTC時區,到分，少秒)
		//payAt           => 支付時間(UTC時區,到分，少秒)

		//totalRequestAmount          => 費用總和(停車費 + 充電費)
		//currentRequetsAmount        => 停車+充電付清前的費用
		//totalPaidAmount             => 離場前已付總額(同 PaidAmount)
		//totalPaidAmountIncludeCurrent => 已付總額 + 此單付款
		//currentPaidAmount           => 此單付款(同 PaidAmount)
		//currentDiscountAmount       => 此單折扣
		//totalDiscountAmount         => 折扣總額

		//parkingAmount       => 停車費用
		//chargingAmount      => 充電費用

		//invoiceNumber       => 發票號碼
		//invoicePrintAt      => 發票印出時間
		//payType             => 付款方式

		//taxId               => taxId
		//randomCode          => 統一發票隨機碼
		//transactionDeviceType => 支付設備類型(CreditCard 或 ExecuteCommand), 提供console區分交易來源

		//note                    => 備註
		public AppType      appType          { get; set; }
		public string       identifier       { get; set; }
		public string       parkingRecordID  { get; set; }
		/// <summary>
		/// chargingRecordID has the same name and string type as the field in
		/// OcppQueryChargingFeeRequest.
		/// </summary>
		public string       transactionID    { get; set; }
		public string       chargingRecordID { get; set; }
		public string       siteID           { get; set; }
		public string       enterAt          { get; set; }
		public string       payAt            { get; set; }
		public string       chargingIdentifierCheckInAt { get; set; }
		public string       chargingIdentifierCheckOutAt { get; set; }
		public string       chargingStartAt { get; set; }
		public string       chargingEndAt   { get; set; }
		/// <summary>
		/// The kWh readings are doubles that default to 0. A payment with no charging part
		/// therefore sends zeros here rather than leaving them out, unless the serializer is set to
		/// skip default values.
		/// </summary>
		public double       chargingStartKWH{ get; set; }
		public double       chargingEndKWH  { get; set; }
		public double       chargedKWH      { get; set; }
		public string       uniqueChargeBoxID  { get; set; }
		public string       localChargeBoxID{ get; set; }
		public string       chargingSlotID  { get; set; }
		/// <summary>
		/// All amounts are double, so they carry binary floating-point rounding. For example, 0.1 +
		/// 0.2 evaluates to 0.30000000000000004, so totals should be rounded before they are
		/// compared for equality.
		/// </summary>
		public double       totalRequestAmount          { get; set; }
		public double       currentRequetsAmount        { get; set; }
		public double       totalPaidAmount             { get; set; }
		public double       totalPaidAmountIncludeCurrent { get; set; }
		public double       currentPaidAmount           { get; set; }
		public double       currentDiscountAmount       { get; set; }
		public double       totalDiscountAmount         { get; set; }
		public double       parkingAmount    { get; set; }
		public double       chargingAmount   { get; set; }
		public string       invoiceNumber    { get; set; }
		public string       invoicePrintAt   { get; set; }
		/// <summary>
		/// payType is typed by the PayType enum, but transactionDeviceType is a free string. The
		/// two values the header names for it are not enforced by the type.
		/// </summary>
		public PayType      payType          { get; set; }
		public string       taxId            { get; set; }
		public string       randomCode       { get; set; }
		public string       transactionDeviceType { get; set; }
		public string       transactionTelegram   { get; set; }
		public string       note             { get; set; }
	}

	public class NotifyAppPaidResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public string appMessage { get; set; }
		public int    code       { get; set; }
	}

	public class ReNotifyRequest
	{
	}

	/// <summary>
	/// Either key may be left null. The class itself does not enforce that at least one is set.
	/// </summary>
	public class QueryParkingFeeRequest
	{
		//============================================================
		//請使用 identifier 或 parkingRecordID
		public string  identifier            { get; set; }
		public string  parkingRecordID       { get; set; }
		public AppType appType               { get; set; }
	}

	/// <summary>
	/// The fee reply has fields for both lookup keys and splits the amounts into parking, charging,
	/// unpaid and paid. Each amount is a double that defaults to 0.
	/// </summary>
	public class QueryParkingFeeResponse
	{
		public string  status     { get; set; }
		public string  message    { get; set; }
		public int     code       { get; set; }
		
		public string  parkingRecordID { get; set; }
		public string  identifier      { get; set; }
		public string  enterAt         { get; set; }
		public string  feeCalculateAt  { get; set; }
		public string  leaveBeforeAt   { get; set; }
		//totalRequestAmount => 應繳金額 + 已付金額
		public double  totalRequestAmount { get; set; }
		//應繳金額
		public double  totalParkingAmount { get; set; }
		public double  totalChargingAmount { get; set; }
		public double  unpaidAmount { get; set; }
		//已付金額
		public double  totalPaidAmount { get; set; }
	}

	/// <summary>
	/// The payment submission pairs a double amount with an AppTransactionType. Like the fee query,
	/// it has both parkingRecordID and identifier as possible keys.
	/// </summary>
	public class SubmitTransactionRequest
	{
		//============================================================
		//支付停車費
		public string  parkingRecordID  { get; set; }
		public string  identifier       { get; set; }
		public double  currentPaidAmount         { get; set; }
		//餘額轉帳(credit type), 停車付費(parkingfee type)
		public AppTransactionType  appTransactionType { get; set; }
		public AppType appType          { get; set; }
	}

	public class SubmitTransactionResponse
	{
		public string status  { get; set; }
		public string message { get; set; }
		public int code       { get; set; }
	}

	/// <summary>
	/// Unlike BarrierControlRequest, this request can name a lane by appLaneAlias as well as
	/// laneID, and it carries AppType instead of an operator name. Its action is an int whose
	/// values are not defined here.
	/// </summary>
	public class AppBarrierControlRequest
	{
		//控制停車道開關

		public int   laneID       { get; set; }
		public string  appLaneAlias { get; set; }
		public AppType appType    { get; set; }
		public int		 action     { get; set; }
	}

	public class AppBarrierControlResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public int    code       { get; set; }
	}

	/// <summary>
	/// generateEntranceRecord is an int and oldRecordMode is a string, even though the inline note
	/// lists numbered modes. A mode therefore travels as text such as "1" and is not range-checked
	/// here.
	/// </summary>
	public class SetupFixedCarRequest
	{
		//action: 執行什麼動作: 設定、刪除
		public string identifier { get; set; }
		public SetupFixedCarAction action { get; set; }
		public VehicleType vehicleType    { get; set; }
		public AppType appType             { get; set; }
		public string contractStartAt      { get; set; }
		public string contractEndAt        { get; set; }
		public string contractTimeSections  { get; set; }
		public string contractID           { get; set; }
		public string contractorName       { get; set; }
		public int generateEntranceRecord  { get; set; } //允許系統自動為其產生入場資料:
		public string oldRecordMode        { get; set; } //允許系統自動為其產生入場資料，可以指定: 0 => false, 1 => 100%已付款, 2 => 10%押金, 并且下一筆記錄延續時間。
		public string organization         { get; set; }
	}

	public class SetupFixedCarResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public int    code       { get; set; }
	}

	/// <summary>
	/// AppSetRemainSlotRequest has no members, so it carries no data. Only its response has fields.
	/// </summary>
	public class AppSetRemainSlotRequest
	{

	}

	public class AppSetRemainSlotResponse
	{
		public string status     { get; set; }
		public string message    { get; set; }
		public int    code       { get; set; }
	}


	/// <summary>
	/// The range bounds are strings, so the caller must write UTC times in a format the receiver
	/// can parse. An unset bound stays null.
	/// </summary>
	public class ReNotifyFromInOutRecordAppStatusRequest
	{
		//停車場的 Server 端，重新通知 App notifyInNotifyOutNotifyPaid 等 http request 端點的 processing status = Waiting(1) 及 Processing(4) 記錄
		//在 api/notify/* 已經被呼叫過後，送來 Server 端，而且還沒有成功送達雲端的記錄。
		//雲端程式有這個需求，是因為雲端發送通知給 App 的過程失敗了(例如 http error, timeout)。或者雲端自動發生建立記錄失敗的訊息。理由不一而足。

		public AppType appType       { get; set; }
		//以下兩個參數在程式中都是UTC時間
		public string rangeStartFrom { get; set; }
		public string rangeEndAt     { get; set; }
	}

	public class ReNotifyFromInOutRecordAppStatusResponse
	{
		public string status     { get; set; }
		public int    code       { get; set; }
		public string message    { get; set; }
	}

	/// <summary>
	/// This request has the same three fields as the re-notify request: AppType plus the start and
	/// end of a range.
	/// </summary>
	public class ResetInOutRecordAppStatusRequest
	{
		//將停車場的 Server 端的 InOutRecord.Status 由 Waiting(1), Failed(2), FailedReachLimit(3) 全部設為 Processing(4)
		//已準備重新發出 http request 通知 App notifyIn notifyInOut 端點
		public AppType appType       { get; set; }
		//以下兩個參數在程式中都是UTC時間
		public string rangeStartFrom { get; set; }
		public string rangeEndAt     { get; set; }
	}


	public class ResetInOutRecordAppStatusResponse
	{
		public string status     { get; set; }
		public int    code       { get; set; }
		public string message    { get; set; }
	}
}
