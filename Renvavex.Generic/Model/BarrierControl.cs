/*
 * Defines the request that asks for a barrier action on a lane, identified by its lane ID.
 */
using System;

namespace Renvavex.Generic.Model
{
	public class BarrierControlRequest
	{
		public int LaneID { get; set; }
		public int Action { get; set; }
		public string Operator { get; set; }
	}
}
