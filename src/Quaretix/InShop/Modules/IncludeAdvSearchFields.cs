/*
 * Adds hidden fields that carry the current advanced-search criteria, except omitted fields, and
 * picks a live chat template from configuration. IncludeAdvSearchFields copies the basic search
 * query into hidden controls when the shop manager reports an advanced search. IncludeLiveChat
 * sets the template path for IncludeTemplate and then lets the base class build it.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    public class IncludeAdvSearchFields : Control
    {
        ShopManager.ShopManager _SM = null;
        /// <summary>
        /// Resolved on first use from the current HTTP handler, falling back to a new ShopManager,
        /// then cached for this control's lifetime.
        /// </summary>
        public ShopManager.ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null)
                        _SM = new Quaretix.InShop.ShopManager.ShopManager();
                }
                return _SM;
            }
        }
        /// <summary>
        /// Built once on the first getCanIncludeField call, so later changes to OmitFields have no
        /// effect.
        /// </summary>
        private string[] _omitFields = null;

        private string _OmitFields = @"ProductAction;IsNew;Sale;Preparing;Tip;InStore;ManufacturerID;ParamID";
        public string OmitFields
        {
            get { return _OmitFields; }
            set { _OmitFields = value; }
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            base.RenderControl(writer);
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated call from adding duplicate hidden fields.
            Controls.Clear();

            if (!SM.IsAdvancedSearch)
                return;

            Dictionary<string, string> Fields = new Dictionary<string, string>();
            foreach (string key in SM.BasicSearchQueryForListing.Keys)
            {
                Fields.Add(key, SM.BasicSearchQueryForListing[key].ToString());
            }

            foreach (string f in Fields.Keys)
            {
                bool fieldIncluded = getCanIncludeField(f);
                if (fieldIncluded)
                {
                    Hidden h = new Hidden();
                    string val = Fields[f];

                    h.Name = f;
                    h.Value = val;
                    Controls.Add(h);
                }
            }
        }

        /// <summary>
        /// Matching is case-insensitive. Suffixed keys collapse to their prefix, so with the
        /// default list, "ParamID_12" becomes "paramid" and is omitted.
        /// </summary>
        private bool getCanIncludeField(string fieldName)
        {
            string fieldNameNormalized;
            if (_omitFields == null)
            {
                if (OmitFields == null)
                    OmitFields = string.Empty;
                // This writes back to the public property. "searchphrase" is excluded even when
                // OmitFields is replaced.
                OmitFields += @";searchphrase";
                _omitFields = OmitFields.ToLower().Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            fieldNameNormalized = fieldName.ToLower();
            if (fieldNameNormalized.StartsWith(@"manufacturerid_"))
                fieldNameNormalized = @"manufacturerid";
            if (fieldNameNormalized.StartsWith(@"paramid_"))
                fieldNameNormalized = @"paramid";
            int idx = Array.IndexOf(_omitFields, fieldNameNormalized);
            return idx == -1;
        }
    }

    public class IncludeLiveChat : IncludeTemplate
    {
        protected override void CreateChildControls()
        {
            bool active = (bool)SM.GetConfigValue(@"LIVECHAT", "Enabled", typeof(bool), false);
            if (active)
            {
                // This flag is set whenever chat is enabled, before the service name is checked.
                SM.PageCache.Add("LiveChatIncluded", true);
                string ts = SM.GetConfigValue(@"LIVECHAT", "Service", typeof(string), "Zopim") as string;
                string t = string.Empty;
                if (ts != null)
                {
                    // An unrecognised service leaves the template path empty but still calls the
                    // base. A null service skips the base entirely.
                    switch (ts.ToUpper())
                    {
                        case "ZOPIM": t = "ZopimLiveChat.ascx"; break;
                        case "SMARTSUPP": t = "SmartSuppLiveChat.ascx"; break;
                    }
                    TemplatePath = t;
                    base.CreateChildControls();
                }
            }
        }
    }
}
