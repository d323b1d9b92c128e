/*
 * Pairs a stream with the action list to run when an asynchronous operation on it completes,
 * passed as the async state object.
 */
using System.IO;

namespace Quaretix.InShop.Misc.Cache
{
    public class StreamAsyncActions
    {
        public StreamAsyncActions(Stream stream, ActionList actList)
        {
            Stream = stream;
            ActionList = actList;
        }
        public Stream Stream { get; private set; }
        public ActionList ActionList { get; private set; }
    }
}
