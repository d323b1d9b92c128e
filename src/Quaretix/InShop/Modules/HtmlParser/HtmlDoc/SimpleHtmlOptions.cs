/*
 * Decides which tags and attributes survive simplified cloning, using lists set through
 * properties. The lists become lookup tables lazily on the first query, so changes made to them
 * after that are not seen. By default style and script are forbidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{ 
    public class SimpleHtmlOptions
    {
        bool _initialized = false;

        bool _allowedTagsOnly = false;

        bool _allowedAttrsOnly = false;

        Dictionary<string, bool> _disallowedTagAttrTable;
        Dictionary<string, bool> _allowedTagAttrTable;
        Dictionary<string, bool> _disallowedTagTable;
        Dictionary<string, bool> _allowedTagTable;
        Dictionary<string, bool> _forbiddenTagTable;

        public string[] AllowedTags { get; set; }
        public string[] DisallowedTags { get; set; }
        public string[] ForbiddenTags { get; set; }
        public string[] AllowedAttributes { get; set; }
        public string[] DisallowedAttributes { get; set; }
        public bool AllowedAttrsOnly { get; set; }
        public bool ReplaceOldFormattingTags { get; set; }
        public bool RemoveImgBorder { get; set; }
        public bool RemoveImgName { get; set; }

        public SimpleHtmlOptions()
        {
            // The default forbidden set is style and script; assigning ForbiddenTags replaces it.
            ForbiddenTags = "style;script".Split(';');
        }

        /// <summary>
        /// AllowedTags, when set, switches to whitelist mode and DisallowedTags is then ignored;
        /// forbidden tags are also added to the disallowed table.
        /// </summary>
        private void Init()
        {
            _disallowedTagAttrTable = new Dictionary<string, bool>();
            _allowedTagAttrTable = new Dictionary<string, bool>();

            _disallowedTagTable = new Dictionary<string, bool>();
            _allowedTagTable = new Dictionary<string, bool>();
            _forbiddenTagTable = new Dictionary<string, bool>();

            if (AllowedTags != null)
            {
                _allowedTagsOnly = true;
                foreach (string tag in AllowedTags)
                {
                    _allowedTagTable.Add(tag.ToLower(), true);
                }
            }
            else if (DisallowedTags != null)
            {
                foreach (string tag in DisallowedTags)
                {
                    _disallowedTagTable.Add(tag.ToLower(), true);
                }
            }

            if (ForbiddenTags != null)
            {
                foreach (string tag in ForbiddenTags)
                {
                    if (!_disallowedTagTable.ContainsKey(tag.ToLower())) _disallowedTagTable.Add(tag.ToLower(), true);
                    _forbiddenTagTable.Add(tag.ToLower(), true);
                }
            }

            if (AllowedAttributes != null)
            {
                foreach (string attr in AllowedAttributes)
                {
                    string key = attr.ToLower();
                    // A name without a dot becomes ".name", meaning that attribute on any tag,
                    // while "img.border" applies only to img.
                    if (!key.Contains('.')) key = "." + key;
                    if (!_allowedTagAttrTable.ContainsKey(key)) _allowedTagAttrTable.Add(key, true);
                }
            }
            if (DisallowedAttributes != null)
            {
                foreach (string attr in DisallowedAttributes)
                {
                    string key = attr.ToLower();
                    if (!key.Contains('.')) key = "." + key;
                    // An attribute listed as both allowed and disallowed stays allowed.
                    if (!_allowedTagAttrTable.ContainsKey(key) && !_disallowedTagAttrTable.ContainsKey(key))
                        _disallowedTagAttrTable.Add(key, true);
                }
            }

            _initialized = true;
        }

        /// <summary>
        /// Checks run most specific first: exact tag.attr allowed, exact disallowed, any-tag
        /// allowed, AllowedAttrsOnly, any-tag disallowed, else allowed. E.g. AllowedAttributes
        /// "href" with DisallowedAttributes "a.href": ("A","href") builds "a.href", finds it
        /// disallowed and returns false.
        /// </summary>
        internal bool IsAttributeAllowed(string tagName, string attrName)
        {
            if (!_initialized) Init();
            string key = tagName.ToLower() + "." + attrName.ToLower();
            if (_allowedTagAttrTable.ContainsKey(key)) return true;
            else if (_disallowedTagAttrTable.ContainsKey(key)) return false;
            else if (_allowedTagAttrTable.ContainsKey("." + attrName.ToLower())) return true;
            else if (AllowedAttrsOnly) return false;
            else if (_disallowedTagAttrTable.ContainsKey("." + attrName.ToLower())) return false;
            else return true;
        }

        internal bool IsTagAllowed(string tagName)
        {
            if (!_initialized) Init();
            // An empty or null name counts as allowed.
            if (string.IsNullOrEmpty(tagName)) return true;

            tagName = tagName.ToLower();
            // Forbidden wins first, then the whitelist in whitelist mode, then the disallowed
            // table.
            if (_forbiddenTagTable.ContainsKey(tagName)) return false;
            else if (_allowedTagsOnly && !_allowedTagTable.ContainsKey(tagName)) return false;
            else if (_disallowedTagTable.ContainsKey(tagName)) return false;
            else return true;
        }

        internal bool IsTagForbidden(string tagName)
        {
            if (!_initialized) Init();
            // Unlike IsTagAllowed, an empty or null name counts as forbidden.
            if (string.IsNullOrEmpty(tagName)) return true;

            tagName = tagName.ToLower();
            if (_forbiddenTagTable.ContainsKey(tagName)) return true;
            else return false;
        }

    }
}
