/*
 * Holds payloads sent to the cloud: a lane configuration record, a coupon print request and the
 * cloud's reply to it.
 */
using Renvavex.Generic.Enum.Channel;
using System;


namespace Renvavex.Generic.Model
{
	public class CloudInterfaceLaneConfigRequest
	{
		//============================================================
		//以下是向 雲端 GO 傳送的格式
		public int LaneID { get; set; }
		public string LaneName { get; set; }
		public InOutType InOutType { get; set; }
		public string WANStreamURL { get; set; }
		public string AreaName { get; set; }
		/// <summary>
		/// Activated is an int rather than a bool, so any integer can be sent. Its values are not
		/// defined here.
		/// </summary>
		public int Activated { get; set; }
	}

	public class RequestPrintCouponRequest
	{
		/// <summary>
		/// The Enum. prefix resolves to the Renvavex.Generic.Enum namespace, not System.Enum,
		/// because lookup from Renvavex.Generic.Model reaches Renvavex.Generic before any using
		/// directive. The prefix is needed because only the Channel sub-namespace is imported.
		/// </summary>
		public Enum.CouponGenerateType  CouponGenerateType{ get; set; }
		public string                   PrintUUID         { get; set; }
		public int                      DeviceID          { get; set; }
		public string                   DeviceName        { get; set; }
		public string                   Issuer            { get; set; }
		/// <summary>
		/// PrintQuantity, PrintBy and PrintAt are plain strings, so a quantity or a time arrives
		/// unparsed.
		/// </summary>
		public string                   PrintQuantity     { get; set; }
		public string                   PrintBy           { get; set; }
		public string                   PrintAt           { get; set; }
		public Enum.DiscountType        DiscountType      { get; set; }
		public double                   DiscountAmount    { get; set; }
		public int                      DiscountDuration  { get; set; }
		public double                   DiscountPercent   { get; set; }
		public Enum.DiscountPercentType DiscountPercentType{ get; set; }
		public int                      RateID            { get; set; }
	}

	public class RequestPrintCouponResponse
	{
		//雲端執行結果
		//============================================================
		public int                      code     { get; set; }
		public string                   status   { get; set; }
		public string                   message  { get; set; }
	}
}
