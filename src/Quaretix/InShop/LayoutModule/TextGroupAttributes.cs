/*
 * Holds the raw fields of a text group, keyed by IDTextGroup. It also stores its parent group,
 * priorities, two mark values and the last change time; int.MinValue and DateTime.MinValue mark
 * fields not set.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class TextGroupAttributes : ISObjectBaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDTextGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDTextGroup = Value;
		}
		
		public int IDTextGroup = int.MinValue;
		public int IDParentTextGroup = int.MinValue;
		public int Priority = int.MinValue;
		public int OrderPriority = int.MinValue;
		public int Mark1 = int.MinValue;
		public int Mark2 = int.MinValue;
		public DateTime LastModification = DateTime.MinValue;
	}
}
