/*
 * Defines a request to score two plates against each other, a request to find the best matches
 * above an int threshold, and a shared reply with code, status and message.
 */
namespace Renvavex.Generic.Model
{
	public class GetSimilarityScoreRequest
	{
		public string plate1 {get; set;}
		public string plate2 {get; set;}
	}

	public class  GetTopMatchedPlateRequest{
		public string plateToSearch{get; set;}
		public int threshold {get; set;}
	}

	public class FuzzyCompareResponse
	{
		public int code { get; set; }
		public string status { get; set; }
		public string message { get; set; }
	}
}
