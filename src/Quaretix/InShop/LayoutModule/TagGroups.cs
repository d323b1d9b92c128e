/*
 * Represents a tag group business object of type TAGGROUPS that owns a lazily created collection
 * of tags. Saving first writes its own attributes and then the tag collection. Any tag change
 * turns the save state into ModifiedVisibility. It extends the base picture handling: for a group
 * named CHECKOUT_CART it also lists every file-name tag property as a picture. Those properties
 * are keyed by "tag.property[-lang]" strings rather than Files properties. Their GUIDs are read
 * from the SQL file table under a sub level taken from the key's hash code.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class TagGroups : ISObjectBase
	{
		public TagGroups(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ }

		public TagGroups(BusinessCore inBusinessCore)
			: base((int)ISObjectTypeEnum.TAGGROUPS, inBusinessCore)
		{ }

		public TagGroups(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ }

		public TagGroups(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.TAGGROUPS, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		/// <summary>
		/// Holds the stored fields; the base class reaches them through the Attributes override.
		/// </summary>
		TagGroupsAttributes _Attributes = new TagGroupsAttributes();
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// The base attributes are saved before the tags. Tags are saved only if the collection
			// was created, so saving never loads unread tags.
			base.SaveAttrs(CheckVersion);

			if (_Tags != null)
				_Tags.SaveCollection(CheckVersion);
		}

		Tag _Tag;
		public Tag CreateTag()
		{
			// The new tag gets this group as its back-reference and is added through Tags, which
			// creates the collection if needed. _Tag keeps only the most recently created tag.
			_Tag = new Tag(_BusinessCore);
			_Tag.TagGroups = this;
			Tags.Add(_Tag);
			return _Tag;
		}

		protected override bool UrlReferencesEnabled(int isobjecttype)
		{
			// This one tag group has URL references enabled for every object type; all other
			// groups defer to the base rule.
			if (this.UniqueID == "C47FB6FB-5DBD-453D-BAE4-F9ABD8D23D71")// tag group CLT
			{
				return true;
			}

			return base.UrlReferencesEnabled(isobjecttype);
		}

		public override PictureInfo[] GetPictureInfos()
		{
			PictureInfo[] basePics = base.GetPictureInfos();

			// Only a group whose name is CHECKOUT_CART, in any letter case, adds its tag pictures
			// after the base pictures.
			if (this.SupportPictures)//CheckOut cart...
			{
				var pics = new List<PictureInfo>();
				pics.AddRange(basePics);
				pics.AddRange(this.getPictureInfos());

				return pics.ToArray();
			}
			else
				return basePics;
		}
		
		/// <summary>
		/// Builds the key for a tag picture, e.g. tag "Logo", property "Image", language "en" gives
		/// "Logo.Image-en"; an empty language gives "Logo.Image".
		/// </summary>
		private string getPictureID(string tagName, string propName, string langCode)
		{
			if (!string.IsNullOrEmpty(langCode))
				return tagName + "." + propName + "-" + langCode;
			else
				return tagName + "." + propName;
		}

		private string ReadGuidFromDB(string pictureID) 
		{
			// For a tag key, GetPictureSubLevel returns the key string's hash code, so the lookup
			// matches files stored under that hash.
			int subLevel = this.GetPictureSubLevel(pictureID);
			object result = _BusinessCore.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text,
				string.Format("SELECT guidID FROM DSG_SQLFS_File where intSubLevelID ={0} AND intLevelID = 12", subLevel));

			// No matching row gives null, and Convert.ToString turns null into an empty string;
			// DBNull is mapped to an empty string explicitly, so a missing file always yields "".
			return result == DBNull.Value ? string.Empty : Convert.ToString(result);
		}

		/// <summary>
		/// Walks every tag and every property. It picks string properties whose strType ends with
		/// "/FileName" and builds one PictureInfo per file path.
		/// </summary>
		private List<PictureInfo> getPictureInfos()
		{
			List<PictureInfo> infos = new List<PictureInfo>();
			for (int tIndx = 0; tIndx < this.Tags.Count; tIndx++)
			{
				Tag tag = this.Tags[tIndx];
				for (int prIndx = 0; prIndx < tag.TagProperties.Count; prIndx++)
				{
					TagProperties prp = tag.TagProperties[prIndx];
					if (prp.Type == typeof(string) && prp.strType.EndsWith("/FileName"))
					{
						PictureInfo info;
						// Language-dependent properties give one entry per language value that is
						// not null, keyed with that language's code. Unlike the branch below,
						// empty strings are not skipped here.
						if (prp.LangDependant)
						{
							for (int vIndx = 0; vIndx < prp.TagPropertyLangValues.Count; vIndx++)
							{
								if (prp.TagPropertyLangValues[vIndx].Value != null)
								{
									info = new PictureInfo();
									info.Property = this.getPictureID(tag.Name, prp.Name, prp.TagPropertyLangValues[vIndx].Language.Code);
									info.PropertyInPath = true;
									info.ExternalID = this.UniqueID;
									info.IDISObjectType = this.ISObject.IDISObjectType;
									info.Path = prp.TagPropertyLangValues[vIndx].Value.ToString();
									info.PictureID = this.ReadGuidFromDB(info.Property).ToString();
									info.ObjectDef = "Files";
									infos.Add(info);
								}
							}
						}
						else
						{
							// A property that does not depend on language gives at most one entry,
							// and only when its string value is non-empty.
							if (prp.TagValue != null && !string.IsNullOrEmpty(prp.TagValue.strValue))
							{
								info = new PictureInfo();
								info.Property = this.getPictureID(tag.Name, prp.Name, string.Empty);
								info.PropertyInPath = true;
								info.ExternalID = this.UniqueID;
								info.IDISObjectType = this.ISObject.IDISObjectType;
								info.Path = prp.TagValue.strValue;
								info.PictureID = this.ReadGuidFromDB(info.Property).ToString();
								info.ObjectDef = "Files";
								infos.Add(info);
							}
						}
					}
				}
			}
			return infos;
		}

		public override string GetPictureGuid(string Property)
		{
			// Files properties use the base lookup. Any other name is taken as a tag picture key
			// built by getPictureID and read directly from the file table.
			if (this.IsFilesProp(Property))
			{
				return base.GetPictureGuid(Property);
			}
			else //TAG Property 
			{
				string pictureID = Property;
				return this.ReadGuidFromDB(pictureID);
			}
		}

		public override void SetPictureGuid(string Property, string guid)
		{
			// Only Files properties store a GUID; for tag keys the call does nothing, as their
			// GUID is only read back through ReadGuidFromDB.
			if (this.IsFilesProp(Property))
			{
				base.SetPictureGuid(Property, guid);
			}
		}

		public override int GetPictureType(string Property)
		{
			if (this.IsFilesProp(Property))
			{
				return this.GetPictureSubLevel(Property);
			}
			else
			{
				// Every tag property reports picture type 0.
				return 0;// tag property
			}
		}

		public override int GetPictureSubLevel(string Property)
		{
			if (this.IsFilesProp(Property)) return base.GetPictureSubLevel(Property);
			else
			{
				// Tag keys map to their string hash code, e.g. "Logo.Image-en" always maps to the
				// same sub level within one process.
				return Property.GetHashCode();
			}
		}

		public override int GetPictureLevel(string Property)
		{
		if (this.IsFilesProp(Property))
			return base.GetPictureLevel(Property);
		else
			return (int)Quaretix.InShop.Definitions.intLevelID.Picture;
		}

		public int IDTagGroups
		{
			get
			{
				this.CheckAttributes("IDTagGroups");
				return this._Attributes.IDTagGroups;
			}
		}

		/// <summary>
		/// Code is not a stored attribute of this group; it reads and writes the TextID of the
		/// underlying ISObject.
		/// </summary>
		public string Code
		{
			get
			{
				return this.ISObject.TextID;
			}
			set
			{
				this.ISObject.TextID = value;
			}
		}

		public string Name
		{
			get
			{
				this.CheckAttributes("Name");
				return this._Attributes.Name;
			}
			set
			{
				this._Attributes.Name = SetAttrribute(ref this._Attributes.Name, value);
            }
		}

		public int Priority
		{
			get
			{
				this.CheckAttributes("Priority");
				return this._Attributes.Priority;
			}
			set
			{
				this._Attributes.Priority = SetAttrribute(ref this._Attributes.Priority, value);
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();

			// Any change in the tag collection replaces the base state with ModifiedVisibility;
			// when there is no tag change, the base state is kept.
			state = (this.WriteCollectionToSaveInfos(this._Tags, "Tags")) == EnumSaveState.NoChange ? state : EnumSaveState.ModifiedVisibility;

			return state;
		}

		public string Description
		{
			get
			{
				this.CheckAttributes("Description");
				return this._Attributes.Description;
			}
			set
			{
				this._Attributes.Description = SetAttrribute(ref this._Attributes.Description, value);
			}
		}

		public DateTime LastModification
		{
			get
			{
				this.CheckAttributes("LastModification");
				return this._Attributes.LastModification;
			}
			set
			{
				this._Attributes.LastModification = SetAttrribute(ref this._Attributes.LastModification, value);
			}
		}

		TagCollection _Tags;
		[ExchangeAttrs(true, "TagGroups")]
		public TagCollection Tags
		{
			get
			{
				// Created on first access with this group as owner, so CreateTag and external
				// callers share one instance.
				if (this._Tags == null)
					this._Tags = new TagCollection(this._BusinessCore, "TagCollection", this);
				return this._Tags;
			}
		}

		private bool SupportPictures
		{
			get
			{
				return this.Name.ToUpper() == "CHECKOUT_CART";
			}
		}
	}
}
