using Renvavex.Generic.Enum;
using System.Collections.Generic;

namespace Renvavex.Generic.Model.EVSE
{
	/// <summary>
	/// Empty class; the request and response types below carry all the data.
	/// </summary>
	public class OCPP
	{
	}

	public class OcppTokenCreateRequest
	{
		//取得 OCPP token 的帳密資料
		//不同場站，會有不同帳密，此帳號與密碼，在場站建置時，送出給雲端
		//之後由各場站向雲端取得 OCPP token 時, 取得此 token 後，使用 OCPP 向雲端連線
		public string username { get; set; }
		public string password { get; set; }
	}

	public class OcppTokenCreateResponse
	{
		public string status{ get; set; }
		public string token { get; set; }
	}

	public class OcppQueryChargingFeeRequest
	{
		//-----------

		//全寫: identifier, identifierCheckInAt
		//全通過, 不用: chargingRecordID, chargeStationID, localChargeBoxID, uniqueChargeBoxID
		//=> adapter 依據 identifier, identifierCheckInAt 就可定位 record

		//---------------
		//識別
		//chargingRecordID      chargeStationID         localChargeBoxID        uniqueChargeBoxID       identifier identifierCheckInAt
		//全寫 OK              OK                      OK                      OK                      OK OK
		//全寫+不給識別 OK      OK                      OK                      OK                      X X
		//全識別 OK OK OK OK OK OK
		//localChargeBoxID:uniqueChargeBoxID OK OK(ok) ok(x) OK(ok) OK(x) X
		//chargingRecordID OK OK(ok) ok(x) ok(x) OK(ok) OK(x) X
		//identifierFuzzy OK X X X OK OK
		//identifier OK X X X OK(ok) X
		public string chargingRecordID { get; set; }
		/// <summary>
		/// chargeStationID and localChargeBoxID are ints, so leaving them out sends 0, which cannot
		/// be told apart from a real zero.
		/// </summary>
		public int    chargeStationID  { get; set; }
		public int    localChargeBoxID { get; set; }
		public string uniqueChargeBoxID{ get; set; }
		//預留资料后续可加入的字段
		public string identifier { get; set; }
		public string identifierCheckInAt { get; set; }
		//------------
	}

	public class OcppQueryChargingFeeResponse
	{
		//雲端執行OCPP回覆
		public int code { get; set; }
		public string status { get; set; }
		/// <summary>
		/// These amounts are strings here, unlike the double amounts in NotifyAppPaidRequest, so
		/// they must be parsed before any arithmetic.
		/// </summary>
		public string totalRequestAmount { get; set; }
		public string totalPaidAmount { get; set; }//已繳費用
		public string msg { get; set; }
	}

	public class OcppChargeStationStatusRequest
	{
		public int chargeStationID { get; set; }
	}

	public class OcppChargeStationStatusResponse
	{
		//雲端執行OCPP回覆
		public string status{ get; set; }
		/// <summary>
		/// The station ID comes back as a string, although the request sends it as an int.
		/// </summary>
		public string chargeStationID { get; set; }
		public string chargeStationName { get; set; }
		//所有的充電柱數量
		public int totalChargeBox { get; set; }
		//除錯與使用中的充電柱數量
		public int availableChargeBox { get; set; }
		//使用中的充電柱數量
		public int occupiedChargeBox { get; set; }
		//總停車位數量
		public int totalParkingSlot{ get; set; }
		//空的的停車位數量
		public int availableParkingSlot { get; set; }
		//停住的停車位數量
		public int occupiedParkingSlot { get; set; }
		/// <summary>
		/// This list has no initializer, so it stays null until it is assigned.
		/// </summary>
		public List<ChargeBoxStatus> chargeBoxesStatus { get; set; }
	}

	public class ChargeBoxStatus
	{
		public string uniqueChargeBoxID{ get; set; }
		/// <summary>
		/// localChargeBoxID is a string here but an int in OcppQueryChargingFeeRequest, so it needs
		/// converting between the two.
		/// </summary>
		public string localChargeBoxID { get; set; }
		public string lanStreamURL { get; set; }
		public string wanStreamURL { get; set; }
	}
}
