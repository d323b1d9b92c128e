using System;
using System.Web;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// File removers of the shop server, one for the whole application; only URL reference files
    /// are removed here, other types get null.
    /// </summary>
    public class ServerFileRemover : IGetFileRemover
    {
        private static ServerFileRemover _instance = null;
        private static object _locker = new object();
        private URLReferenceFileRemover _urlFileRemover;
        private string _AppPath;

        public static ServerFileRemover Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null) _instance = new ServerFileRemover();
                    }
                }
                return _instance;
            }
        }

        private ServerFileRemover()
        {
            _AppPath = HttpRuntime.AppDomainAppPath;
        }

        /// <summary>
        /// Physical root folder of the application.
        /// </summary>
        public string AppPath
        {
            get { return _AppPath; }
        }

        public IFileRemover GetFileRemover(Type type)
        {
            if (type == typeof(URLReference))
            {
                if (_urlFileRemover == null) _urlFileRemover = new URLReferenceFileRemover(this);
                return _urlFileRemover;
            }
            return null;
        }
    }
}
