/*
 * Completion argument types for three asynchronous calls of the mail service proxy: HelloWorld,
 * SendMail and Test. Each passes the error, cancellation flag and user state on to
 * AsyncCompletedEventArgs, and stores the results array in a private field.
 */
namespace Quaretix.InShop.Modules.Scheduler.Service.mailService {
    /// <summary>
    /// Completion arguments of the mail service's asynchronous calls; the results are kept as the
    /// proxy hands them over.
    /// </summary>
    public partial class HelloWorldCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal HelloWorldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    public partial class SendMailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SendMailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    public partial class TestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal TestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
