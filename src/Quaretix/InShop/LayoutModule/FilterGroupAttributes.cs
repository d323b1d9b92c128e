/*
 * Holds the raw fields of a filter group, with IDFilterGroup as the primary key; int.MinValue
 * marks a key that has not been set yet.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class FilterGroupAttributes : ISObjectBaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDFilterGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDFilterGroup = Value;
		}

		public int IDFilterGroup = int.MinValue;
		public int IDUserText = int.MinValue;
		public int IDISObject = int.MinValue;
	}
}
