using Xunit;

// The foundation classes keep process-wide state (the cache manager instance, the remoting channel,
// the site's fixed port): test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
