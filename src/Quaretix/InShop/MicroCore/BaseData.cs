using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Contains the complete data which is returned when some object is read from
	/// the databse
	/// </summary>
	public class BaseData
	{
		#region properties

		/// <summary>
		/// Attributes of object
		/// </summary>
		public BaseAttributes Attributes;
		/// <summary>
		/// Loaded from DB
		/// </summary>
		public ObjectData Data;
		/// <summary>
		/// is Change Object
		/// </summary>
		public bool IsChangeObject = true;

		/// <summary>
		/// IDLanguage of requested data.If there is no language dependent value (For example Master Language)-1.
		/// </summary>
		public int IDLanguage = -1;



		#endregion

		/// <summary>
		/// Class constructor
		/// </summary>
		public BaseData ()	: this(0)		{		}



		/// <summary>
		/// Class constructor for external using
		/// </summary>
		/// <param name="Capacty">Capacity of ObjectData</param>
		public BaseData(int Capacty)
		{
			// Data is never null after construction. The parameterless constructor uses capacity
			// 0.
			Data = new ObjectData(Capacty);
		}
	}
}
