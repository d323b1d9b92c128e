using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web.UI;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Output of a collection tag kept in the cache, with the keys of the items it listed.
    /// </summary>
    [Serializable]
    public class CachedCollectionTag
    {
        public string Html { get; set; }
        public DateTime CreationTime { get; set; }
        public List<int> IDList { get; set; }
    }

    /// <summary>
    /// Naming container of one item of a collection tag.
    /// </summary>
    public class CollectionItemContainer : Control, INamingContainer
    {
        private int index;

        public CollectionItemContainer(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// One-based position of the item on the page.
        /// </summary>
        public int Index
        {
            get { return index; }
        }
    }

    /// <summary>
    /// Tag that opens a collection and repeats its body for each item of the current page. The
    /// output may be cached as set by getTagCachingMode.
    /// </summary>
    [ParseChildren(true, "TagBody")]
    public class InShopBaseCollectionTagProvider : InShopBaseTagProvider, INamingContainer
    {
        protected string identity = string.Empty;
        protected string _noCacheReason;
        protected bool _ShowFormBeforeHeader = true;
        protected bool _ShowFormBeforeHeaderIsSett;

        private ITemplate _TagBody;
        private IInShopCollection _DataSource;
        private int _PageSize;
        private int _PageCount;
        private int _PageIdx;
        private string _Size = string.Empty;
        private string _cachedHtml;
        private int _cacheKey;
        private CollectionTagCachingContext _cachingContext;
        private List<int> _idList;
        private TimeSpan _processingTime;

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        [TemplateContainer(typeof(CollectionItemContainer))]
        public ITemplate TagBody
        {
            get { return _TagBody; }
            set { _TagBody = value; }
        }

        /// <summary>
        /// Tag names served by the collection, separated by ';'.
        /// </summary>
        public virtual string CollectionItem
        {
            get { return string.Empty; }
        }

        public virtual string CollectionAction
        {
            get { return string.Empty; }
        }

        public virtual string ParentCollectionAction
        {
            get { return string.Empty; }
        }

        public virtual string PagerAction
        {
            get { return CollectionAction; }
        }

        /// <summary>
        /// Items on one page; 0 shows all.
        /// </summary>
        public virtual int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public int PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; }
        }

        /// <summary>
        /// One-based page index; out of range gives the first page.
        /// </summary>
        public int PageIdx
        {
            get { return _PageIdx; }
            set { _PageIdx = value; }
        }

        /// <summary>
        /// Page size given on the tag, as text.
        /// </summary>
        public string Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// Whether the form of the tag (GetTopControl) starts before the list header; a tag may
        /// choose its own default when it is not set.
        /// </summary>
        public bool ShowFormBeforeHeader
        {
            get { return _ShowFormBeforeHeader; }
            set
            {
                _ShowFormBeforeHeader = value;
                _ShowFormBeforeHeaderIsSett = true;
            }
        }

        /// <summary>
        /// Identity of the opened collection in the shop manager's collection table.
        /// </summary>
        [Browsable(false)]
        public string _TAGIDENT
        {
            get { return identity; }
        }

        protected IInShopCollection DataSource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }

        /// <summary>
        /// Identity of the parent collection the tag opens its collection in; empty for a top
        /// level collection.
        /// </summary>
        protected virtual string GetCollectionIdentity()
        {
            return string.Empty;
        }

        /// <summary>
        /// Opens the collection through the shop manager.
        /// </summary>
        protected virtual void DoProcessCollectionTag()
        {
            int t;
            if (Size != string.Empty && int.TryParse(Size, out t))
                PageSize = t;

            InshopCollectionItem itm;
            identity = SM.ProcessCollectionTag(GetType().Name, CollectionItem, GetCollectionIdentity(), SM.GetTagParams(this), out itm);
            if (itm != null)
            {
                DataSource = itm.Collection;
                PageCount = itm.PageCount;
                PageSize = itm.PageSize;
            }
        }

        /// <summary>
        /// Called before the body of an item is created, with the collection on that item.
        /// </summary>
        protected virtual void SetCurrentItem(IInShopCollection DataSource)
        {
        }

        protected virtual void ResetCurrentItem()
        {
        }

        /// <summary>
        /// Controls the items are added to.
        /// </summary>
        protected virtual ControlCollection GetTopControl()
        {
            return this.Controls;
        }

        protected virtual EnumTagCachingMode getTagCachingMode()
        {
            return EnumTagCachingMode.None;
        }

        protected virtual CollectionTagCachingContext createTagCachingContext()
        {
            return new CollectionTagCachingContext();
        }

        /// <summary>
        /// Whether the whole request query is part of the cache key.
        /// </summary>
        protected virtual bool isFullQueryInCacheKeyRequired()
        {
            return false;
        }

        /// <summary>
        /// Whether the output is cached per level (category).
        /// </summary>
        protected virtual bool getIsCachingForLevel(EnumTagCachingMode cachingMode)
        {
            return true;
        }

        /// <summary>
        /// Cached output older than an invalidation of the shop cache is built again. updateCache
        /// asks to stamp the cached output as checked now.
        /// </summary>
        protected virtual bool getIsRefreshRequired(CachedCollectionTag cachedData, out bool updateCache)
        {
            updateCache = false;
            if (SM.Page != null)
            {
                DateTime invalidated = StaticFunctions.ConvertToDateTime(SM.Page.Application["CacheInvalidatedTime"], cachedData.CreationTime);
                if (invalidated > cachedData.CreationTime)
                {
                    _noCacheReason = "cache invalidated";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Key of the cached output: tag type and parameters, the query and page of the opened
        /// collection, language, currency and action, plus the level and the request query where
        /// asked for. The account is part of the cache entry.
        /// </summary>
        private int getCacheKey(EnumTagCachingMode mode)
        {
            StringBuilder sb = new StringBuilder(GetType().FullName);
            InShopModuleParametersTable pars = SM.GetTagParams(this);
            if (pars != null)
            {
                List<string> keys = new List<string>();
                foreach (object key in pars.Keys)
                    keys.Add(Convert.ToString(key).ToLower());
                keys.Sort(StringComparer.Ordinal);
                foreach (string key in keys)
                    sb.Append(';').Append(key).Append('=').Append(Convert.ToString(pars[key]));
            }
            BasicCollection coll = DataSource as BasicCollection;
            if (coll != null)
                sb.Append(";query=").Append(coll.UsedQuery);
            sb.Append(";page=").Append(SM.ActualCollectionPageIndex);
            sb.Append(";lang=").Append(SM.ActualLanguageID);
            sb.Append(";curr=").Append(SM.ActualCurrencyID);
            if (mode != EnumTagCachingMode.All_actions)
                sb.Append(";action=").Append(SM.CurrectAction);
            if (getIsCachingForLevel(mode))
                sb.Append(";level=").Append(SM.ActualLevelID);
            if (isFullQueryInCacheKeyRequired() && SM.Page != null && SM.Page.Request != null)
                sb.Append(";request=").Append(SM.Page.Request.Url.Query);
            return sb.ToString().GetHashCode();
        }

        private CachedCollectionTag loadCached(int key)
        {
            return SM.LoadDataFromCache(typeof(CachedCollectionTag), key, SM.BusinessCore.UserSession.IDAccount, SM.ActualLanguageID) as CachedCollectionTag;
        }

        private void saveCached(int key, CachedCollectionTag data)
        {
            SM.SaveDataToCache(key, data, SM.BusinessCore.UserSession.IDAccount, SM.ActualLanguageID);
        }

        protected override void CreateChildControls()
        {
            DateTime started = DateTime.Now;
            Controls.Clear();
            _cachedHtml = null;
            _cachingContext = null;
            _idList = null;

            ITagCachingContext prevContext = SM.TagCachingContext;
            try
            {
                DoProcessCollectionTag();

                EnumTagCachingMode mode = getTagCachingMode();
                if (mode != EnumTagCachingMode.None)
                {
                    _cacheKey = getCacheKey(mode);
                    CachedCollectionTag cached = loadCached(_cacheKey);
                    if (cached != null)
                    {
                        bool updateCache;
                        if (!getIsRefreshRequired(cached, out updateCache))
                        {
                            if (updateCache)
                            {
                                cached.CreationTime = DateTime.Now;
                                saveCached(_cacheKey, cached);
                            }
                            _cachedHtml = cached.Html;
                            countCollection(started, true);
                            return;
                        }
                    }
                    else
                        _noCacheReason = "not cached";
                    _cachingContext = createTagCachingContext();
                    SM.TagCachingContext = _cachingContext;
                }

                createItems();
            }
            catch (Exception e)
            {
                SM.SetLastError(e);
            }
            finally
            {
                if (_cachingContext != null)
                    SM.TagCachingContext = prevContext;
            }
            _processingTime = DateTime.Now - started;
        }

        /// <summary>
        /// The body is created once for each item of the current page.
        /// </summary>
        private void createItems()
        {
            if (DataSource == null || TagBody == null)
                return;

            ControlCollection target = GetTopControl();
            _idList = new List<int>();
            int count = 0;
            try
            {
                while (!DataSource.Eof() && (PageSize <= 0 || count < PageSize))
                {
                    BaseBusinessObject obj = DataSource.CurrentItem() as BaseBusinessObject;
                    if (obj != null)
                        _idList.Add(obj.PrimaryKey);

                    SetCurrentItem(DataSource);
                    count++;
                    CollectionItemContainer item = new CollectionItemContainer(count);
                    TagBody.InstantiateIn(item);
                    target.Add(item);
                    DataSource.Next();
                }
            }
            finally
            {
                ResetCurrentItem();
            }
            if (_cachingContext != null)
                _cachingContext.IDList = _idList;
        }

        private void countCollection(DateTime started, bool resultCached)
        {
            BasicCollection coll = DataSource as BasicCollection;
            CollectionTagCounterArgs args = new CollectionTagCounterArgs(GetType().Name, false, resultCached, false, false,
                DateTime.Now - started, resultCached ? TimeSpan.Zero : DateTime.Now - started - _processingTime,
                coll != null ? coll.OpeningTime : TimeSpan.Zero, coll != null ? coll.UsedQuery : null);
            args.NoCacheReason = _noCacheReason;
            SM.IncCollectionCounter(GetType(), args);
        }

        protected override void Render(HtmlTextWriter output)
        {
            EnsureChildControls();
            if (_cachedHtml != null)
            {
                output.Write(_cachedHtml);
                return;
            }

            DateTime started = DateTime.Now - _processingTime;
            if (_cachingContext == null)
            {
                RenderChildren(output);
                countCollection(started, false);
                return;
            }

            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            RenderChildren(writer);
            writer.Flush();
            string html = sw.ToString();
            output.Write(html);

            EnumTagCachingMode mode = getTagCachingMode();
            if (mode != EnumTagCachingMode.Auto || _cachingContext.IsCachingPossible)
            {
                CachedCollectionTag cached = new CachedCollectionTag();
                cached.Html = html;
                cached.CreationTime = DateTime.Now;
                cached.IDList = _idList;
                saveCached(_cacheKey, cached);
            }
            else
                _noCacheReason = "tag disables caching";
            countCollection(started, false);
        }
    }
}
