/*
 * Maps a link row between a user text and a text group. UserTextInTextGroupAttributes holds the
 * three integer columns, with IDUserTextInTextGroup as the key, and UserTextInTextGroup wraps one
 * such set for the business layer. Each property getter first calls CheckAttributes with the
 * property's name and then reads the field. Each setter passes the field by ref to SetAttrribute
 * and stores what that returns. TextGroup and UserText resolve the linked objects from the foreign
 * keys through GetPropertyValue, and UserTextInTextGroupCollection gives typed access to a list of
 * links, optionally owned by a UserText.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class UserTextInTextGroupAttributes : BaseAttributes
    {
        /// <summary>
        /// The key is IDUserTextInTextGroup, which stays int.MinValue until SetPrimaryKey assigns a
        /// value.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDUserTextInTextGroup;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDUserTextInTextGroup = Value;
        }

        public int IDUserTextInTextGroup = int.MinValue;
        public int IDUserText = int.MinValue;
        public int IDTextGroup = int.MinValue;
    }

    [Serializable]
    public class UserTextInTextGroup : BaseBusinessObject
    {
        private UserTextInTextGroupAttributes _Attributes = new UserTextInTextGroupAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Creates a set only when none exists, so values already held are kept.
            if (_Attributes == null) _Attributes = new UserTextInTextGroupAttributes();
        }

        public UserTextInTextGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public UserTextInTextGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public UserTextInTextGroup(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// This property has no setter; the key is changed through the attributes' SetPrimaryKey.
        /// </summary>
        public int IDUserTextInTextGroup
        {
            get { CheckAttributes("IDUserTextInTextGroup"); return _Attributes.IDUserTextInTextGroup; }
        }
        public int IDUserText
        {
            get { CheckAttributes("IDUserText"); return _Attributes.IDUserText; }
            set { _Attributes.IDUserText = SetAttrribute(ref _Attributes.IDUserText, value); }
        }
        public int IDTextGroup
        {
            get { CheckAttributes("IDTextGroup"); return _Attributes.IDTextGroup; }
            set { _Attributes.IDTextGroup = SetAttrribute(ref _Attributes.IDTextGroup, value); }
        }

        private TextGroup _TextGroup = null;
        public TextGroup TextGroup
        {
            // Each read passes the cached object and the current IDTextGroup to GetPropertyValue
            // and stores the result back in _TextGroup; UserText below works the same way with
            // IDUserText.
            get { return _TextGroup = GetPropertyValue("TextGroup", _TextGroup, IDTextGroup); }
        }

        private UserText _UserText = null;
        public UserText UserText
        {
            get { return _UserText = GetPropertyValue("UserText", _UserText, IDUserText); }
        }
    }

    public class UserTextInTextGroupCollection : BasicCollection
    {
        public UserTextInTextGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public UserTextInTextGroupCollection(BusinessCore inpBussinessCore, string inpName, UserText Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public UserTextInTextGroupCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer and casts the result of GetObject, so an item of another type
        /// throws InvalidCastException.
        /// </summary>
        public new UserTextInTextGroup this[int index]
        {
            get { return (UserTextInTextGroup)this.GetObject(index); }
        }
    }
}
