using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	/// <summary>
	/// Messages of a validation of connector settings; valid when there are none.
	/// </summary>
	public class ValidResult : List<string>
	{
		public bool IsValid
		{
			get { return Count == 0; }
		}
	}
}
