using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Conversion of stored numbers to enum members.
	/// </summary>
	public static class MyEnum
	{
		/// <summary>
		/// The member with the stored value, or defaultValue when the enum has no such member.
		/// </summary>
		public static T AsEnum<T>(object value, T defaultValue) where T : struct
		{
			if (value == null || value == DBNull.Value) return defaultValue;
			object number = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(T)));
			if (!Enum.IsDefined(typeof(T), number)) return defaultValue;
			return (T)Enum.ToObject(typeof(T), number);
		}
	}
}
