using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Class representing micropipeline containing micromodules.
    /// </summary>
    sealed internal class Micropipeline : IDisposable
    {
        /// <summary>
        /// Thread safe bag for sharing compatible micromodules across HttpModule instances.
        /// </summary>
        private static MicromodulesBag _MicromodulesBag = new MicromodulesBag();

        /// <summary>
        /// Holds only enabled micromodules, in configuration order. The order matters because a
        /// micromodule can end the pipeline for all later ones.
        /// </summary>
        private List<MicromoduleInfo> Micromodules;
        private UrlRewriteMicropipelineSection Config = UrlRewriteMicropipelineSection.Section;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Micropipeline"/> class.
        /// </summary>
        public Micropipeline()
        {
            Config = UrlRewriteMicropipelineSection.Section;
            this.Micromodules = new List<MicromoduleInfo>(Config.Micromodules.Count);
            CreateMicromodules();
        }

        #endregion Constructors

        private void CreateMicromodules()
        {
            foreach (MicromoduleConfigurationElement mme in Config.Micromodules)
            {
                if (mme.Enabled)
                {
                    // Instances come from a static bag shared by all HttpModule instances.
                    this.Micromodules.Add(_MicromodulesBag.Get(mme));
                }
            }
        }

        /// <summary>
        /// Processes the request by invoking micromodules in micropipeline.
        /// </summary>
        /// <param name="Request">HTTP request.</param>
        /// <returns>Redirection context.</returns>
        public RedirectionContext ProcessRequest(HttpRequest Request)
        {
            string OriginalPath = string.Empty;
            PipelineContext pipelineContext = new PipelineContext(Request);

            // An activation request runs no micromodules. It only reports the AppDomain id and
            // ends the request.
            if (pipelineContext.Headers.AppDomainActivationRequest)
            {
                HttpContext.Current.Response.Write("AppDomain activation request received by AppDomain '" + System.AppDomain.CurrentDomain.Id + "' in application '" + HttpRuntime.AppDomainAppVirtualPath + "'.");
                RedirectionContext ret = new RedirectionContext();
                ret.EndRequest = true;
                return ret;
            }
            else if (!pipelineContext.Headers.BypassMicropipeline)
            {
                MicroContext context = pipelineContext.RequestContext;
                MicromoduleInfo mi = null;
                try
                {
                    // iterate through micromodules
                    for (int i = 0; i < Micromodules.Count; i++)
                    {
                        mi = Micromodules[i];
                        // Enabled is checked again per request, so a micromodule can be switched
                        // off after the pipeline was built.
                        if (mi.Enabled && !mi.UrlProcessingDisabled)
                        {
                            if (mi.Instance is IMicromoduleExtendData)
                            {
                                (mi.Instance as IMicromoduleExtendData).ProcessRequest(pipelineContext.RequestContext, pipelineContext.RequestContextExtendData);
                            }
                            else
                            {
                                mi.Instance.ProcessRequest(pipelineContext.RequestContext);
                            }
                            // check if micromodule wants to skip other micromodules in pipeline
                            if (context.EndMicroPipeline)
                            {
                                // For example, once Homepage rewrites "/", Page404 never runs.
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The original exception survives only as text in the message, not as an inner
                    // exception.
                    throw new Exception("Micromodule " + mi.Name + " threw exception: " + e.ToString());
                }

                // check if request wasn't forbidden to be modified
                if (!context.ForbidRequestModification)
                {
                    // if new components arised we have to serialize this type information into headers
                    if (pipelineContext.OriginalUrlNotInHeaders)
                        pipelineContext.Headers.OriginalUrl = pipelineContext.OriginalUrl;

                    // propagate BypassMicropipelineAfterRedirection to headers (this is outside of micropipeline so properties from micromodules don't have info about BypassMicropipelineAfterRedirection)
                    if (context.BypassMicropipelineAfterRedirection)
                        pipelineContext.Headers.BypassMicropipeline = true;

                    //Default action is to create redirect response
                    RedirectionContext ret = RedirectionContext.CreateFromRequestContext(context);
                    // Modifications, including OriginalUrl and bypass headers, are applied only
                    // when no micromodule forbade them.
                    return ret;
                }
                else
                {
                    // A forbidding micromodule makes the request pass unchanged, whatever
                    // Redirection or Url it set.
                    return new RedirectionContext();
                }
            }
            else
                return new RedirectionContext();

        }

        private static bool TestPreconditions(PreconditionsInfo Precoditions, PipelineContext Context)
        {
            if (Precoditions.NotForRewrittenUrls && Context.WasRewritten) return false;

            return true;
        }

        #region IDisposable Members

        private bool disposed = false;

        public void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    for (int i = 0; i < Micromodules.Count; i++)
                    {
                        // Instances go back to the shared bag instead of being disposed directly,
                        // because other pipelines may hold the same ones.
                        _MicromodulesBag.DisposeMicromodule(Micromodules[i]);
                    }
                    this.Micromodules = null;
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            // Call the private Dispose(bool) helper method.
            Dispose(true);

            // Tell the garbage collector that the object doesn't require any
            // cleanup when collected since Dispose was called explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        ~Micropipeline()
        {
            Dispose(false);
        }
    }
}
