/*
 * Asks FriendlyURLManager whether the request needs a domain redirection, a protocol redirection,
 * or both. If so, it builds the target from the original URL with the new host, or the new
 * protocol and port. It refuses the redirect when the target host is empty or when host and
 * protocol are unchanged. Otherwise it sets the redirection type, replaces Context.Url with the
 * target and ends both the micropipeline and the request. Finally, an HTTPS request that still
 * requires protocol redirection is flagged as requiring HTTPS.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Xml.XPath;
using System.Web;

using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules {
  public class FriendlyUrlDomainRedirector : IMicromodule {

    #region IMicromodule

    public bool IsThreadSafe {
      get { return true; }
    }

    public bool Init(string AppVirtualPath) {
      return true;
    }

    public void ProcessRequest(MicroContext Context) {
      FriendlyURLManager FM = FriendlyURLManager.Current;
      // parsed tested Url
      RedirectionType DomRedirectionType;
      string DomPath; // Path already replaced.
      RedirectionType ProtRedirectionType;
      string ProtPath;// Path already replaced.
      int Port;
      URLParser PU = new URLParser(Context.Url);
      Boolean ForcedDebugLog = false;
      // This is a substring test on the raw query string. When it matches, the manager's logging
      // is forced for this request.
      ForcedDebugLog = (PU.QueryString == null ? false : PU.QueryString.Contains("ForcedDebugLog=1")); 
      Boolean IsNecessaryDomRedirection = FM.IsNecessaryDomainRedirection(PU, out DomRedirectionType, out DomPath, ForcedDebugLog);
      Boolean IsNecessaryProtRedirection = FM.IsNecessaryProtocolRedirection(PU, out ProtRedirectionType, out ProtPath, out Port, ForcedDebugLog);
      if (IsNecessaryDomRedirection || IsNecessaryProtRedirection) {
        // Built from Context.OriginalUrl instead of Context.Url, so the redirect keeps the
        // original path and query.
        URLParser TargetUrl = new URLParser(Context.OriginalUrl);
        if (IsNecessaryDomRedirection) {
          TargetUrl.Host = DomPath;
          // Clearing IsRelative makes the target carry the new host when converted to a string.
          TargetUrl.IsRelative = false;
        }
        if (IsNecessaryProtRedirection) {
          TargetUrl.Protocol = ProtPath;
          TargetUrl.Port = Port;
        }
        if (string.IsNullOrEmpty(TargetUrl.Host)) {
          FM.DebugLog.Write("Blokuji pokus o presmerovani na jinou domenu - prazdny retezec cilove domeny.", LoggingPriority.HIGH, ForcedDebugLog);
        }
        else {
          //Remove repetitive redirectins
          if (string.Compare(PU.Host, TargetUrl.Host, true) == 0 && string.Compare(PU.Protocol, TargetUrl.Protocol, true) == 0)
          {
            FM.DebugLog.Write("Blokuji pokus o presmerovani domeny z " + PU.Host + " na tu samou.", LoggingPriority.HIGH, ForcedDebugLog);
          }
          else
          {
            string Sdebug = "Presmerovani URL " + PU.ToString() + " na " + TargetUrl.ToString() + " pomoci ";
            // When both redirections apply, the target carries both changes, but the domain
            // redirection type decides Context.Redirection.
            if (IsNecessaryDomRedirection) {
              Context.Redirection = DomRedirectionType;
              Sdebug += "domainRedirection " + DomRedirectionType.ToString();
            }
            else {
              Context.Redirection = ProtRedirectionType;
              Sdebug += "protocolRedirection " + ProtRedirectionType.ToString();
            }
            FM.DebugLog.Write(Sdebug, LoggingPriority.HIGH, ForcedDebugLog);
            GlobalStats._Stats.RedirectedRequests.Inc();
            Context.Url = new Uri(TargetUrl.ToString());
            Context.EndMicroPipeline = true;
            Context.EndRequest = true;
          }
        }
      }
      // This tests Context.Url after any replacement above, so a redirect that switched to HTTPS
      // also reaches this check.
      if (Context.Url.Scheme == Uri.UriSchemeHttps) {
        ProtocolRedirectionSettings protocolRedirectionSettings;
        if (FM.IsRequiredProtocolRedirection(PU, out protocolRedirectionSettings)) {
          Context.HTTPSRequired = true;
        }
      }
    }
    #endregion IMicromodule
  }
}
