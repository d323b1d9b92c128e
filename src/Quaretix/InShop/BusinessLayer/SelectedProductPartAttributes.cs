/*
 * Serializable attribute record whose primary key is stored in IDSelectedItem and read or written
 * through the BaseAttributes key overrides.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class SelectedProductPartAttributes : Quaretix.InShop.MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{return this.IDSelectedItem;}
		public override void SetPrimaryKey(int Value)
		{this.IDSelectedItem = Value;}

		/// <summary>
		/// Starts at int.MinValue until SetPrimaryKey stores a value.
		/// </summary>
		public int IDSelectedItem = int.MinValue; //it's IDSelectedProduct !
		public double Count = 1;
	}
}
