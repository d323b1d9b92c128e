/*
 * Attribute holding a text ID, table name and control name for a class or property, one per
 * target, with each value stored as given and never checked.
 */
using System;

namespace Quaretix.InShop.Designer.Languages
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
	public class LocalisationAttribute : Attribute
	{
		private string _textID;
		private string _tableName;
		private string _controlName;

		/// <summary>
		/// Leaves all three values null, so they can be set as named arguments where the attribute
		/// is applied.
		/// </summary>
		public LocalisationAttribute()
		{
		}

		public LocalisationAttribute(string textID)
		{
			this.TextID = textID;
		}

		public LocalisationAttribute(string tableName, string textID)
		{
			this._tableName = tableName;
			TextID = textID;
		}

		public string TextID
		{
			get
			{
				return this._textID;
			}

			set
			{
				this._textID = value;
			}
		}

		public string TableName
		{
			get
			{
				return this._tableName;
			}

			set
			{
				this._tableName = value;
			}
		}

		public string ControlName
		{
			get
			{
				return this._controlName;
			}

			set
			{
				this._controlName = value;
			}
		}
	}
}
