/*
 * Holds the per-profile, per-language texts of a user text. Entries are found or removed by
 * profile and language ID. CopyTo copies every entry into a new collection owned by another user
 * text.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
	public class UserLanguageTextCollection : BasicCollection
	{
		public UserLanguageTextCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public UserLanguageTextCollection(BusinessCore inpBussinessCore, string inpName, UserText Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
		
		public UserLanguageTextCollection(BasicCollection ParentCollection)
			: base(ParentCollection)
		{
		}

		public new UserLanguageText this[int index]
		{
			get
			{
				return (UserLanguageText)this.GetObject(index);
			}
		}

		/// <summary>
		/// Removes only the first entry matching both IDs; with duplicates the rest stay, and with
		/// no match nothing happens.
		/// </summary>
		public void RemoveByProfileAndLang(int IDProfile, int IDLanguage)
		{
			int indx = -1;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDProfile == IDProfile && this[i].IDLanguage == IDLanguage)
				{
					indx = i;
					break;
				}
			}

			if (indx > -1)
				this.Remove(indx);
		}

		public UserLanguageText GetByProfileAndLang(Profile profile, Language language)
		{
			// Both arguments must be non-null, since their IDs are read directly.
			return GetByProfileAndLang(profile.IDProfile, language.IDLanguage);
		}

		public UserLanguageText GetByProfileAndLang(int IDProfile, int IDLanguage)
		{
			// Returns the first entry matching both IDs, or null when none does.
			UserLanguageText ult = null;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDProfile == IDProfile && this[i].IDLanguage == IDLanguage)
				{
					ult = this[i];
					break;
				}
			}
			return ult;
		}

		public void CopyTo(UserText targetText)
		{
			// The new collection is built from this one through the parent constructor and marked
			// ManuallyFilled before items are added by hand.
			UserLanguageTextCollection coll = new UserLanguageTextCollection(this);		
			coll.ManuallyFilled = true;

			for (int i = 0; i < this.Count; i++)
			{
				// Each entry is copied into a fresh object and pointed at targetText, so the
				// copies belong to the target and not to this text.
				UserLanguageText ult = new UserLanguageText(this._BusinessCore);
				this[i].CopyTo(ult);
				ult.UserText = targetText;
				coll.Add(ult);
			}

			// The target's whole language text collection is replaced, so texts it held before are
			// no longer in its collection.
			targetText.AllUserLanguageTexts = coll;		
		}

	}

	public class UserLanguageTextByPriorityCollection : UserLanguageTextCollection
	{
		public UserLanguageTextByPriorityCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
	}
}
