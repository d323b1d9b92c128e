/*
 * Holds an item's type, ID, name and language data in get/set properties backed by private fields,
 * with nothing computed or checked.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
	public class ItemsTreeValueSerializable
	{
		/// <summary>
		/// Leaves every field at its default: ID and LanguageID 0, Name and LanguageIDs null.
		/// </summary>
		public ItemsTreeValueSerializable() { }

		private ItemTypes m_ItemType;
	    public ItemTypes ItemType { get { return m_ItemType; } set { m_ItemType = value; } }

	    private int m_ID;
	    public int ID { get { return m_ID; } set { m_ID = value; } }
		private string m_Name;
	    public string Name { get { return m_Name; } set { m_Name = value; } }
		
		private int m_LanguageID;
		public int LanguageID { get { return m_LanguageID; } set { m_LanguageID = value; } }
		/// <summary>
		/// Set independently of LanguageIDs; nothing here keeps the flag in step with the list.
		/// </summary>
		private bool m_LanguageIDsEmpty;
		public bool LanguageIDsEmpty { get { return m_LanguageIDsEmpty; } set { m_LanguageIDsEmpty = value; } }
		/// <summary>
		/// The getter returns the list itself, so callers can change its contents without the
		/// setter.
		/// </summary>
		private List<int> m_LanguageIDs;
		public List<int> LanguageIDs { get { return m_LanguageIDs; } set { m_LanguageIDs = value; } }
	}
}
