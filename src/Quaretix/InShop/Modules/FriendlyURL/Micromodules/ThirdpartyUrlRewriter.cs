/*
 * A micromodule whose Init returns false and whose ProcessRequest throws NotImplementedException
 * for any request it receives.
 */
using System;
using System.Xml.XPath;
using System.Web;

using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules {
  internal class ThirdpartyUrlRewriter : IMicromodule {

    #region IMicromodule

    public bool IsThreadSafe {
      get { return true; }
    }

    public bool Init(string AppVirtualPath) {
      return false;
    }

    public void ProcessRequest(MicroContext Context) {
      throw new NotImplementedException("ThirdpartyUrlRewriter");
    }

    #endregion IMicromodule
  }
}
