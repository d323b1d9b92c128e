using System;
namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// Wrapper for event.
    /// </summary>
    public class EventWrapper : MarshalByRefObject
    {
        /// <summary>
        /// Defines event.
        /// </summary>
        public event EventHandler OnEvent;

        /// <summary>
        /// Raises event.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        public void RaiseEvent(object source, EventArgs args)
        {
            // With no subscribers the call is silently ignored.
            if (OnEvent != null)
                OnEvent(source, args);
        }

        /// <summary>
        /// Due some security restrictions we have to override this method.
        /// https://msdn.microsoft.com/en-us/library/system.marshalbyrefobject%28v=vs.80%29.aspx
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting infrastructure never collects this relay, so clients
            // in another application domain keep receiving events however long they stay idle.
            return null;
        }
    }
}
