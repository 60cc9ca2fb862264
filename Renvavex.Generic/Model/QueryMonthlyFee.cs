/*
 * Defines a weekly fixed-car schedule with one start and end section per weekday. The sections are
 * held in public fields rather than properties, so a serializer that reads only properties would
 * skip them.
 */
using Renvavex.Generic.Enum;

namespace Renvavex.Generic.Model
{
	public class FixedCarTimeSections
    {
		//非限時月租評估規則
		//1. 停車時間 <= 每週限制內免費時段(block之和)之最大値          		=> 免費
		//2. 每週限制內免費時段(block之和)之最小値 < 停車時間 <= 每週累計停車時間 => 評估費率
		//3. 每週累計時間 < 停車時間，                                     		=> 必須付費

		public FixedCarTimeSection Monday;
		public FixedCarTimeSection Tuesday;
		public FixedCarTimeSection Wednesday;
		public FixedCarTimeSection Thursday;
		public FixedCarTimeSection Friday;
		public FixedCarTimeSection Saturday;
		public FixedCarTimeSection Sunday;
	}

	public class FixedCarTimeSection
	{
		/// <summary>
		/// Section bounds are strings, so a time must be parsed before it can be compared. Days
		/// that are not set stay null.
		/// </summary>
		public string sectionStartAt;
		public string sectionEndAt;
	}
}
