/*
 * Defines the request and response shapes for two login paths, one to the cloud and one to the
 * local console, and for binding a local server to a cloud site. Each request carries credentials
 * or an AppType. Each response has status and message fields, and some also have a numeric code.
 * Responses hold tokens and expiry times as strings, while JWTInfo keeps expiry as a DateTime, so
 * a string expires value must be parsed before it can fill a JWTInfo.
 */
using Renvavex.Generic.Enum;
using System;

namespace Renvavex.Generic.Model
{
	/// <summary>
	/// The cloud login request identifies the caller by siteID, appType and appName along with the
	/// credentials. Nothing here checks them, and any property left unset stays null.
	/// </summary>
	public class AuthCloudLoginRequest
    {
		public string        username { get; set; }
		public string        password { get; set; }
		public string        siteID   { get; set; }
		public AppType       appType  { get; set; }
		public string        appName  { get; set; }
	}

	public class AuthCloudLoginResponse
	{
		public string   status     { get; set; }
		public string   message    { get; set; }
		public string   access_token  { get; set; }
		public string   expires      { get; set; }
		public int      code       { get; set; }
	}

	public class AuthCloudBindServerRequest
	{
		//第一次設定雲端連線時
		//由 ParkingConsoleWebApi 學會雲端帳密後
		//呼叫此 API 來把Client(ParkingConsoleWebApi)資訊註冊到雲端

		public AppType      appType         { get; set; }
		public string       cloudUsername   { get; set; }
		public string       cloudPassword   { get; set; }
		public string       siteID          { get; set; }
	}

	public class AuthCloudBindServerResponse
	{
		public string  status        { get; set; }
		public string  message       { get; set; }
		public string  site_name     { get; set; }
		/// <summary>
		/// The bind response returns a pair of local credentials along with the site name, next to
		/// the usual status, message and code.
		/// </summary>
		public string  local_username{ get; set; }
		public string  local_password{ get; set; }
		public int     code          { get; set; } 
	}

	/// <summary>
	/// JWTInfo is the only type in this file that holds a time as DateTime. An unset expires has
	/// the DateTime default, not null.
	/// </summary>
	public class JWTInfo
	{
		public string access_token { get; set; }
		public DateTime expires { get; set; }
	}

	public class AuthLocalLoginRequest
	{
		//顯示計費機(Console)帳號密碼
		//可作為 authToken 使用(管理權限)
		public AppType AppType { get; set; }
		public string  Username { get; set; }
		public string  Password { get; set; }
	}

	public class AuthLocalLoginResponse
	{
		public string status { get; set; }
		public string message { get; set; }
		public string expires { get; set; }
		public string access_token { get; set; }
		public int    code { get; set; }
	}

	public class AuthLocalValidateRequest
	{
		public AppType AppType { get; set; }
	}

	public class AuthLocalValidateResponse
	{
		public string status { get; set; }
		public string message { get; set; }
		public string data { get; set; }
	}

	public class AuthLocalBindCloudRequest
	{
		public AppType appType { get; set; }
	}

	public class AuthLocalBindCloudResponse
	{
		public string status { get; set; }
		public string message { get; set; }
		public string data { get; set; }
	}
}
