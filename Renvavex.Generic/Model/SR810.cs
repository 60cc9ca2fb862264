/*
 * Defines the request, reply and callback shapes for an SR810 device: reading I/O ports, fetching
 * recorded input histories, reading an RS485 buffer, pulsing an output port, sending hex over
 * RS485, and callbacks for input events. Every value is a string, counts and timeouts included, so
 * numbers and flags are left for the caller to parse. Property names are written in upper case,
 * except In1, and a name-based serializer keeps them as written.
 */
using System.Collections.Generic;

namespace Renvavex.Generic.Model
{
    //===========================================================
    public class SR810ReadIORequest
    {
		public string PORT { get; set; }
    }

	/// <summary>
	/// The I/O reply has four output and eight input states, each a string, next to REPLY.
	/// </summary>
	public class SR810ReadIOResponse
	{
		public string REPLY { get; set; }
		public string OUT1 { get; set; }
		public string OUT2 { get; set; }
		public string OUT3 { get; set; }
		public string OUT4 { get; set; }
		public string IN1 { get; set; }
		public string IN2 { get; set; }
		public string IN3 { get; set; }
		public string IN4 { get; set; }
		public string IN5 { get; set; }
		public string IN6 { get; set; }
		public string IN7 { get; set; }
		public string IN8 { get; set; }
	}


	//===========================================================
	public class SR810In3RecHistoryStep
	{
		/// <summary>
		/// Each history step records a COUNT with the inputs it covers: In3 steps hold IN1 to IN3,
		/// In2A steps hold IN1 and IN2, and In2B steps hold IN3 and IN4. Each step also has a
		/// direction and a mode.
		/// </summary>
		public string COUNT { get; set; }
		public string IN1 { get; set; }
		public string IN2 { get; set; }
		public string IN3 { get; set; }
		public string DIR { get; set; }
		public string MODE { get; set; }

	}
	public class SR810In2ARecHistoryStep
	{
		public string COUNT { get; set; }
		public string IN1 { get; set; }
		public string IN2 { get; set; }
		public string A_DIR { get; set; }
		public string A_MODE { get; set; }
	}
	public class SR810In2BRecHistoryStep
	{
		public string COUNT { get; set; }
		public string IN3 { get; set; }
		public string IN4 { get; set; }
		public string B_DIR { get; set; }
		public string B_MODE { get; set; }
	}

	public class SR810In3RecResponse
	{
		/// <summary>
		/// The three Rec responses differ only in the step type held by LIST. LIST is null until it
		/// is set.
		/// </summary>
		public string REPLY { get; set; }
		public List<SR810In3RecHistoryStep> LIST { get; set; }
	}
	public class SR810In2ARecResponse
	{
		public string REPLY { get; set; }
		public List<SR810In2ARecHistoryStep> LIST { get; set; }
	}
	public class SR810In2BRecResponse
	{
		public string REPLY { get; set; }
		public List<SR810In2BRecHistoryStep> LIST { get; set; }
	}

	//===========================================================
	public class SR810RS485AutoBufRequest
	{
		/// <summary>
		/// CLEAR_BUFFER is a string flag, and its accepted values are not defined here.
		/// </summary>
		public string CLEAR_BUFFER { get; set; }
	}
	public class SR810RS485AutoBufResponse
	{
		public string REPLY { get; set; }
		/// <summary>
		/// COUNT and DATA come back as separate strings, so nothing here checks the count against
		/// the length of DATA.
		/// </summary>
		public string COUNT { get; set; }
		public string DATA { get; set; }
	}

	//===========================================================
	public class SR810INRECUNIT
	{
		public string COUNT { get; set; }
		public string OUT1 { get; set; }
		public string OUT2 { get; set; }
		public string OUT3 { get; set; }
		public string OUT4 { get; set; }
		/// <summary>
		/// Unlike the other types, this unit spells In1 in mixed case, so a case-sensitive name
		/// match would not pair it with an IN1 key.
		/// </summary>
		public string In1 { get; set; }
	}



	//===========================================================
	public class SR810In2ACallbackRequest
	{
		/// <summary>
		/// Each group callback carries USER_DATA plus the direction and mode of one input group.
		/// The STDIO callback instead reports IN_LINK and all eight inputs.
		/// </summary>
		public string USER_DATA { get; set; }
		public string IN2A_DIR { get; set; }
		public string IN2A_MODE { get; set; }
	}

	public class SR810In2BCallbackRequest
	{
		public string USER_DATA { get; set; }
		public string IN2B_DIR { get; set; }
		public string IN2B_MODE { get; set; }
	}

	public class SR810In3CallbackRequest
	{
		public string USER_DATA { get; set; }
		public string IN3_DIR { get; set; }
		public string IN3_MODE { get; set; }
	}

	public class SR810STDIOCallbackRequest
	{
		public string USER_DATA { get; set; }
		public string IN_LINK { get; set; }
		public string IN1 { get; set; }
		public string IN2 { get; set; }
		public string IN3 { get; set; }
		public string IN4 { get; set; }
		public string IN5 { get; set; }
		public string IN6 { get; set; }
		public string IN7 { get; set; }
		public string IN8 { get; set; }
	}


	//===========================================================
	public class SR810OutPulseRequest
	{
		//PORT : OUT1、OUT2、OUT3、OUT4
		//SET  : [ON , 1]、[OFF , 0]
		public string PORT { get; set; }
		public string SET { get; set; }
		/// <summary>
		/// DELAY is a string, and no unit is stated in these types.
		/// </summary>
		public string DELAY { get; set; }
	}

	public class SR810OutPulseResponse
	{
		public string REPLY { get; set; }
	}


	//===========================================================
	public class SR810RS485Request
	{
		/// <summary>
		/// The outgoing data is given as SEND_HEX text, and the reply returns both RECV and
		/// RECV_HEX. TIMEOUT is a string with no stated unit.
		/// </summary>
		public string SEND_HEX { get; set; }
		public string TIMEOUT { get; set; }
	}

	public class SR810RS485Response
	{
		public string REPLY { get; set; }
		public string RECV { get; set; }
		public string RECV_HEX { get; set; }

	}


}
