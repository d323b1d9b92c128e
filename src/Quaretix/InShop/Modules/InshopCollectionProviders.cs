/*
 * Base classes for shop controls that get their data by asking a ShopManager to process a tag. The
 * sub-collection provider looks up the collection identity without a tag name. The item provider
 * passes its tag name to both the identity lookup and ProcessTag. The composite provider finds its
 * own ShopManager on first use and picks a ProcessTag overload depending on whether an identity
 * exists. It also renders no wrapper element and reports its plain ID as UniqueID.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    public class InshopBaseSubCollectionProvider : InShopBaseCollectionTagProvider
    {
        private string _Restrictions = String.Empty;

        [Bindable(true)]
        [Category("Data")]
        [ParsingTypeAttribute(ParseType.Expression)]
        public string Restrictions
        {
            get { return _Restrictions; }
            set { _Restrictions = value; }
        }

        protected override string GetCollectionIdentity()
        {
            return SM.GetCollectionIdentity();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Makes sure the child controls exist even if nothing built them earlier in the page
            // life cycle.
            EnsureChildControls();
            base.Render(writer);
        }
    }

    public class InshopBaseCollectionItemProvider : InShopBaseTagProvider, INamingContainer
    {
        private string parentCollectionType;

        public virtual string ParentCollectionType
        {
            get { return parentCollectionType; }
            set { parentCollectionType = value; }
        }

        protected string GetCollectionIdentity(string tagName)
        {
            return SM.GetCollectionIdentity(tagName);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Child controls are built before the load phase so they exist when OnLoad runs.
            EnsureChildControls();
            base.OnLoad(e);
        }

        protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            return SM.ProcessTag(GetCollectionIdentity(tagName), tagName, parameters);
        }
    }

    public class InshopCollectionItemCompositeProvider : CompositeControl
    {
        private Quaretix.InShop.ShopManager.ShopManager _SM;
        private string _Name;

        /// <summary>
        /// Taken from the current HTTP handler when one is available, otherwise a new instance;
        /// either way it is cached in _SM for this control's lifetime.
        /// </summary>
        public Quaretix.InShop.ShopManager.ShopManager SM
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
        /// Returning ID drops the naming-container prefix, so this control's unique identifier is
        /// its bare ID.
        /// </summary>
        public override string UniqueID
        {
            get { return ID; }
        }

        [ParsingTypeAttribute(ParseType.Simple)]
        [Category("Data")]
        [Bindable(true)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            // Children are built during Init, earlier than ASP.NET would do it by default.
            EnsureChildControls();
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected string GetCollectionIdentity()
        {
            return SM.GetCollectionIdentity();
        }

        protected object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            object result = String.Empty;
            string identity = GetCollectionIdentity();
            // Only an exact empty string selects the overload without an identity; a null identity
            // goes to the identity overload.
            if (identity != String.Empty)
                result = SM.ProcessTag(identity, tagName, parameters);
            else
                result = SM.ProcessTag(tagName, parameters);
            return result;
        }

        /// <summary>
        /// Left empty so no outer element is written around the children.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }
    }
}
