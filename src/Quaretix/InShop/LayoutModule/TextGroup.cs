/*
 * Describes a text group owning three collections created on first use (selected texts, all texts
 * and child groups), each built with the group as owner. Add puts a saved UserText into
 * AllUserTexts at once but only queues a UserTextInTextGroup link; SaveAttrs writes the queued
 * links after the group's own attributes, stamping each with the group's key. A new link therefore
 * reaches storage only on the next save of the group. TextGroupCollection builds on
 * PriorityFilteredCollection and returns entries typed as TextGroup.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    [Serializable]
    public class TextGroup : ISObjectBase
    {
        private TextGroupAttributes _Attributes = new TextGroupAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TextGroupAttributes();
        }

        public TextGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TextGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TextGroup(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.TEXTGROUP, inBusinessCore)
        {
        }
        public TextGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.TEXTGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDTextGroup
        {
            get { CheckAttributes("IDTextGroup"); return _Attributes.IDTextGroup; }
        }
        public DateTime LastModification
        {
            get { CheckAttributes("LastModification"); return _Attributes.LastModification; }
            set { _Attributes.LastModification = SetAttrribute(ref _Attributes.LastModification, value); }
        }

        /// <summary>
        /// Created on the first read with the group as owner; the same instance is returned
        /// afterwards.
        /// </summary>
        private UserTextForGroupCollection _SelectedUserTexts;
        public UserTextForGroupCollection SelectedUserTexts
        {
            get
            {
                if (_SelectedUserTexts == null) _SelectedUserTexts = new UserTextForGroupCollection(_BusinessCore, "UserTextForGroupCollection", this);
                return _SelectedUserTexts;
            }
        }

        private AllUserTextForGroupCollection _AllUserTexts;
        public AllUserTextForGroupCollection AllUserTexts
        {
            get
            {
                if (_AllUserTexts == null) _AllUserTexts = new AllUserTextForGroupCollection(_BusinessCore, "AllUserTextForGroupCollection", this);
                return _AllUserTexts;
            }
        }

        private TextGroupCollection _ChildGroups;
        public TextGroupCollection ChildGroups
        {
            get
            {
                if (_ChildGroups == null) _ChildGroups = new TextGroupCollection(_BusinessCore, "TextGroupCollection", this);
                return _ChildGroups;
            }
        }

        /// <summary>
        /// Links waiting for the next save; null when none are waiting.
        /// </summary>
        private List<UserTextInTextGroup> _NewLinks = null;

        /// <summary>
        /// Puts a saved text into the group; the link is stored when the group is saved.
        /// </summary>
        public void Add(UserText text)
        {
            // The link gets only the text's key here; the group's key is set in SaveAttrs, where
            // it is read after the group's attributes are saved.
            UserTextInTextGroup link = new UserTextInTextGroup(_BusinessCore);
            link.IDUserText = text.IDUserText;
            if (_NewLinks == null) _NewLinks = new List<UserTextInTextGroup>();
            _NewLinks.Add(link);
            // The text goes into AllUserTexts right away, so it is listed before its link is
            // stored; SelectedUserTexts is not touched.
            AllUserTexts.Add(text);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Base save first, so IDTextGroup is read only after the group's own attributes are
            // written.
            base.SaveAttrs(CheckVersion);
            if (_NewLinks != null)
            {
                foreach (UserTextInTextGroup link in _NewLinks)
                {
                    link.IDTextGroup = IDTextGroup;
                    link.Save();
                }
                // Cleared after all links are saved so a later save does not store them again; if
                // a link's Save throws, the loop stops and the whole list, including links already
                // saved, stays queued.
                _NewLinks = null;
            }
        }
    }

    public class TextGroupCollection : PriorityFilteredCollection
    {
        public TextGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TextGroupCollection(BusinessCore inpBussinessCore, string inpName, TextGroup Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TextGroupCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer with a cast to TextGroup.
        /// </summary>
        public new TextGroup this[int index]
        {
            get { return (TextGroup)this.GetObject(index); }
        }
    }

    /// <summary>
    /// Text groups with no parent group.
    /// </summary>
    public class UngroupedTextGroupCollection : TextGroupCollection
    {
        public UngroupedTextGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
    }
}
