/*
 * Path parser whose text can be marked stale by its URL master and is reloaded on demand. After
 * Invalidate, the first read or edit fetches the current path from the master's GetActualValue and
 * stores it through the base setter. Every edit then reports back through
 * SlaveChangedNotification, so the master knows its assembled URL is out of date. Assigning Path
 * skips the fetch, because the whole value is replaced.
 */
using System.Web;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class PathParser_Lazy : PathParser, ILazySlave
    {
        protected bool IsValid;
        protected ILazyMaster<string> LazyMaster;

        /// <summary>
        /// Starts with an empty path, no path info segments and a valid state.
        /// </summary>
        public PathParser_Lazy(ILazyMaster<string> LazyMaster)
            : this("", 0, LazyMaster)
        { }

        public PathParser_Lazy(string Path, int PathInfoSegmentsCount, ILazyMaster<string> LazyMaster)
            : base(Path, PathInfoSegmentsCount)
        {
            IsValid = true;
            this.LazyMaster = LazyMaster;
        }

        public override void Add(string Item)
        {
            if (!IsValid)
            {
                // Writes base.Path rather than this.Path, so a reload doesn't notify the master as
                // if the path had been edited; the item is then added to the reloaded path.
                base.Path = LazyMaster.GetActualValue(this);
                IsValid = true;
            }

            base.Add(Item);
            LazyMaster.SlaveChangedNotification(this);
        }

        public override void AppendSegments(string Segments)
        {
            if (!IsValid)
            {
                base.Path = LazyMaster.GetActualValue(this);
                IsValid = true;
            }

            base.AppendSegments(Segments);
            LazyMaster.SlaveChangedNotification(this);
        }

        public override int Count
        {
            get
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                return base.Count;
            }
        }

        public override FileName Document
        {
            get
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                return base.Document;
            }
        }

        public override bool IsDirectory
        {
            get
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                return base.IsDirectory;
            }
        }

        public override string Path
        {
            get
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                return base.Path;
            }
            set
            {
                base.Path = value;
                IsValid = true;
                // The master's handler parses the URL first if needed and then marks its whole URL
                // stale.
                LazyMaster.SlaveChangedNotification(this);
            }
        }

        public override string this[int Key]
        {
            get
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                return base[Key];
            }
            set
            {
                if (!IsValid)
                {
                    base.Path = LazyMaster.GetActualValue(this);
                    IsValid = true;
                }

                base[Key] = value;
                LazyMaster.SlaveChangedNotification(this);
            }
        }

        public override void RemoveAt(int Key)
        {
            if (!IsValid)
            {
                base.Path = LazyMaster.GetActualValue(this);
                IsValid = true;
            }

            base.RemoveAt(Key);
            LazyMaster.SlaveChangedNotification(this);
        }

        #region ILazySlave Members

        /// <summary>
        /// Only flags the path as stale; nothing is fetched until the next access.
        /// </summary>
        void ILazySlave.Invalidate()
        {
            IsValid = false;
        }
        #endregion

        #region InvalidateNotification Members

        /// <summary>
        /// Passes changes reported to the base parser on to the master, so they also invalidate the
        /// assembled URL.
        /// </summary>
        public override void SlaveChangedNotification(object Sender)
        {
            base.SlaveChangedNotification(Sender);
            LazyMaster.SlaveChangedNotification(this);
        }
        #endregion


        /// <summary>
        /// Reloads first so that the enumerator walks the current segments.
        /// </summary>
        public override IForwardBackwardEnumerator<string> GetEnumerator()
        {
            if (!IsValid)
            {
                base.Path = LazyMaster.GetActualValue(this);
                IsValid = true;
            }
            return base.GetEnumerator();
        }
    }
}
