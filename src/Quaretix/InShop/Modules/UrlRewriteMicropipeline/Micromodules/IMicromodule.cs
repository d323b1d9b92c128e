namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Contract for a pluggable request-processing step. Its settable fields are filled from
    /// configuration before Init runs.
    /// </summary>
    public interface IMicromodule
    {
        /// <summary>
        /// Get the micromodule's thread safety.
        /// </summary>
        bool IsThreadSafe { get; }

        /// <summary>
        /// Initializes the object.
        /// </summary>
        bool Init( string AppVirtualPath );

        /// <summary>
        /// Processes the request.
        /// </summary>
        void ProcessRequest( MicroContext Context );
    }

    public interface IMicromoduleExtendData : IMicromodule
    {
        /// <summary>
        /// Overload for modules that also need the extended data context alongside the request
        /// context.
        /// </summary>
        void ProcessRequest( MicroContext Context, MicroContextExtendData ExtendDataContext );
    }
}
