/*
 * Defines a notification request with a message and optional image fields, a reply with an int
 * status, and two all-notify types that carry no data.
 */
namespace Renvavex.Generic.Model.Notify
{
	public class LineNotifyRequest
	{
		public string message { get; set; }
		public string imageThumbnail { get; set; }
		public string imageFullsize { get; set; }
		public string imageFile { get; set; }
	}

	public class LineNotifyResponse
	{
		public int status { get; set; }
	}

	public class NotifyAllRequest
	{
	}

	public class NotifyAllResponse
	{
	}
}
