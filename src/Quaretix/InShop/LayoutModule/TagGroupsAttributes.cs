/*
 * Holds the raw fields of a tag group, keyed by IDTagGroups; int.MinValue and DateTime.MinValue
 * mark values not set, and text fields start empty.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class TagGroupsAttributes : ISObjectBaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDTagGroups;
		}
		
		public override void SetPrimaryKey(int Value)
		{
			IDTagGroups = Value;
		}

		public int IDTagGroups = int.MinValue;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public int Priority = int.MinValue;
		public DateTime LastModification = DateTime.MinValue;
	}
}
