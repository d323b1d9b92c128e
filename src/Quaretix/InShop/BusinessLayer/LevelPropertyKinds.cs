using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The ordered property kinds of a level, kept with the level as the kind numbers separated by ';'.
	/// </summary>
	public class LevelPropertyKinds
	{
		private Level _Level;

		internal LevelPropertyKinds(Level level)
		{
			_Level = level;
		}

		public int Count
		{
			get { return KindsToArray().Length; }
		}

		public short[] KindsToArray()
		{
			List<short> kinds = new List<short>();
			foreach (string part in (_Level.PropertyKindsText ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				short kind;
				if (short.TryParse(part, out kind))
					kinds.Add(kind);
			}
			return kinds.ToArray();
		}

		public void UpdateByArray(short[] kinds)
		{
			_Level.PropertyKindsText = kinds == null ? string.Empty : string.Join(";", Array.ConvertAll(kinds, k => k.ToString()));
		}
	}
}
