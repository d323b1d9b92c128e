/*
 * Describes one filter condition: a parameter, a value and an operator that defaults to "=".
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class ParamValueFilter
	{
		public Property Parameter;
		public object Value;
		public string Operator = "=";
	}
}
