using System.Collections.Generic;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Notes an action leaves for the protocol.
	/// </summary>
	public class ProtocolNotes : List<string>
	{
	}
}
