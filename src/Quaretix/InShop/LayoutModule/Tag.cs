/*
 * Tag is a business object over a TagAttributes record that holds its key, its group key, a name
 * and a description. Its getters go through CheckAttributes, and its setters store whatever
 * SetAttrribute returns. Its TagProperties collection is created on first use. The GetTagValue and
 * SetTagValue methods look a property up by name in that collection and let the TagProperties
 * object convert or store its value. TagCollection gives typed, index-based and name-based access
 * to a list of tags.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TagAttributes : BaseAttributes
    {
        /// <summary>
        /// The record's primary key is the IDTag field, so GetPrimaryKey and SetPrimaryKey read and
        /// write the same value the IDTag property exposes.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDTag;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTag = Value;
        }

        /// <summary>
        /// Every key starts as int.MinValue, the value the TagGroups setter also writes when it is
        /// given no group.
        /// </summary>
        public int IDTag = int.MinValue;
        public int IDTagGroups = int.MinValue;
        public string Name = string.Empty;
        public string Description = string.Empty;
    }

    [Serializable]
    public class Tag : BaseBusinessObject
    {
        private TagAttributes _Attributes = new TagAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagAttributes();
        }

        /// <summary>
        /// The three constructors pass everything to the base class: one takes a key, one takes
        /// loaded data with a property name, and one builds a new empty object.
        /// </summary>
        public Tag(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Tag(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Tag(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public Tag(BusinessCore inBusinessCore, string Name)
            : base(inBusinessCore)
        {
            // The tag is looked up by its "strName" column and the given name instead of by key;
            // what happens when no row or several rows match depends on LoadByForeignKeys.
            LoadByForeignKeys(new string[] { "strName" }, new object[] { Name });
        }

        public int IDTag
        {
            get { CheckAttributes("IDTag"); return _Attributes.IDTag; }
        }
        public int IDTagGroups
        {
            get { CheckAttributes("IDTagGroups"); return _Attributes.IDTagGroups; }
            set { _Attributes.IDTagGroups = SetAttrribute(ref _Attributes.IDTagGroups, value); }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public string Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }

        private TagPropertiesCollection _TagProperties;
        public TagPropertiesCollection TagProperties
        {
            get
            {
                // The collection is built once and passed this tag as its owner, so every later
                // read returns the same instance.
                if (_TagProperties == null) _TagProperties = new TagPropertiesCollection(_BusinessCore, "TagPropertiesCollection", this);
                return _TagProperties;
            }
        }

        private TagGroups _TagGroups = null;
        public TagGroups TagGroups
        {
            // The cached group is passed back into GetPropertyValue together with the current
            // IDTagGroups key, and whatever comes back is cached again.
            get { return _TagGroups = GetPropertyValue("TagGroups", _TagGroups, IDTagGroups); }
            set
            {
                // The cached object and the IDTagGroups key are updated together; a null group
                // stores int.MinValue as the key.
                _TagGroups = value;
                _Attributes.IDTagGroups = SetAttrribute(ref _Attributes.IDTagGroups, value == null ? int.MinValue : value.IDTagGroups);
            }
        }

        /// <summary>
        /// Property of the tag by name (case-insensitive); null when missing.
        /// </summary>
        public TagProperties GetTagProperty(string name)
        {
            return TagProperties.FindByName(name);
        }

        /// <summary>
        /// Value of the named property converted to its type; null when the tag has no such
        /// property.
        /// </summary>
        public object GetTagValue(string name)
        {
            // A missing property gives null, not an exception, which tells it apart from a
            // property whose converted value is what GetTagPropertyValue returns.
            TagProperties property = GetTagProperty(name);
            return property == null ? null : property.GetTagPropertyValue();
        }

        /// <summary>
        /// Sets the named property's value for the active profile, creating the value row when
        /// there is none.
        /// </summary>
        public void SetTagValue(string name, object value)
        {
            TagProperties property = GetTagProperty(name);
            if (property == null) throw new ArgumentException("Tag " + Name + " has no property " + name);
            // TagValue falls back to the row with no profile. So when the active profile has no
            // row of its own but a common row exists, the common row is the one overwritten; a new
            // row is made only when neither exists.
            TagPropertiesValues tagValue = property.TagValue ?? property.CreateTagPropertiesValue();
            // The value is stored as culture-invariant text, so 1.5 is always stored as "1.5",
            // whatever culture the thread uses.
            tagValue.strValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As SetTagValue(name, value); a missing property is added first (typed by the value)
        /// when CreateIfNotExists, else it throws.
        /// </summary>
        public void SetTagValue(string name, object value, bool CreateIfNotExists)
        {
            if (CreateIfNotExists && GetTagProperty(name) == null)
            {
                // The new property must be in TagProperties before the two-argument call below,
                // because that call looks the name up there and throws when it is not found.
                TagProperties property = new TagProperties(_BusinessCore);
                property.TagItem = this;
                property.Name = name;
                // The stored type name comes from the value's runtime type. For example, 5 gives
                // "System.Int32", and null gives "System.String".
                property.strType = (value == null ? typeof(string) : value.GetType()).FullName;
                property.TextID = name;
                TagProperties.Add(property);
            }
            SetTagValue(name, value);
        }
    }

    public class TagCollection : PriorityFilteredCollection
    {
        public TagCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagCollection(BusinessCore inpBussinessCore, string inpName, TagGroups Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// The new indexer hides the base indexer and casts each item to Tag.
        /// </summary>
        public new Tag this[int index]
        {
            get { return (Tag)this.GetObject(index); }
        }

        /// <summary>
        /// Tag by name (case-insensitive); null when missing.
        /// </summary>
        public Tag FindTag(string name)
        {
            // This is a linear scan that ignores case, so "Header" matches "HEADER"; the first
            // match in collection order wins.
            for (int i = 0; i < Count; i++)
                if (string.Equals(this[i].Name, name, StringComparison.OrdinalIgnoreCase)) return this[i];
            return null;
        }
    }
}
