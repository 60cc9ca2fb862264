/*
 * Groups stream configurations by entrance, exit and APS. Each group is a list of lanes with LAN
 * and WAN stream URLs, and each list is null until it is set.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Model
{
	public class StreamConfigs
	{
		public List<StreamConfig> Entrance { get; set; }
		public List<StreamConfig> Exit { get; set; }
		public List<StreamConfig> APS { get; set; }
	}

	public class StreamConfig
	{
		public string LaneName { get; set; }
		public string DeviceName { get; set; }
		public int LaneID { get; set; }
		public string LANStreamURL { get; set; }
		public string WANStreamURL { get; set; }
	}
}
