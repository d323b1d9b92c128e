/*
 * Pairs a Guid and a log request with a high-resolution timer that starts when the object is
 * built, so a caller can read how many seconds an action took. ResetStopWatch stops the nested
 * timer, reads its duration and zeroes it; the timer reads the Windows performance counter and
 * divides the tick difference by the counter frequency.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Security;

namespace Quaretix.InShop.Misc.Logging {
    class ActionIdentifier {
        private StopWatch stopWatch;
        public ActionIdentifier(Guid id, IActionLogRequest logRequest) {
            this.id = id;
            this.logRequest = logRequest;
            this.stopWatch = new StopWatch();
            this.stopWatch.Start();
        }
        /// <summary>
        /// The duration must be read before Reset, because Reset zeroes the readings that Duration
        /// uses.
        /// </summary>
        public double ResetStopWatch() {
            this.stopWatch.Stop();
            double duration = this.stopWatch.Duration;
            this.stopWatch.Reset();
            return duration;
        }

        /// <summary>
        /// ResetStopWatch must not be called after this.
        /// </summary>
        public void DisposeStopWatch() {
            this.stopWatch = null;
        }
        private Guid id;
        public Guid ID {
            get { return id; }
            set { id = value; }
        }
        private IActionLogRequest logRequest;
        public IActionLogRequest LogRequest {
            get { return logRequest; }
            set { logRequest = value; }
        }

        class StopWatch {
            private long m_Start;
            private long m_Finish;
            private long m_Frequency;

            [DllImport("kernel32.dll")]
            [SuppressUnmanagedCodeSecurity]
            private static extern short QueryPerformanceCounter(ref long x);

            [DllImport("kernel32.dll")]
            [SuppressUnmanagedCodeSecurity]
            private static extern short QueryPerformanceFrequency(ref long x);

            public StopWatch() {
                this.Reset();
            }

            public void Start() {
                // The frequency is read on each Start and replaces the value set by Reset.
                QueryPerformanceFrequency(ref this.m_Frequency);
                QueryPerformanceCounter(ref this.m_Start);
            }

            public void Stop() {
                QueryPerformanceCounter(ref this.m_Finish);
            }

            public void Reset() {
                this.m_Start = (long)0;
                this.m_Finish = (long)0;
                // The divisor is kept nonzero, so Duration right after a reset is 0 rather than a
                // division by zero.
                this.m_Frequency = (long)2147483647;
            }

            public double Duration {
                get {
                    // For example, 3,000,000 ticks at a frequency of 10,000,000 gives 0.3 seconds.
                    return (double)(this.m_Finish - this.m_Start) * 1.0 / (double)this.m_Frequency;
                }
            }

            public void WarmUp(){
                Start();
                Stop();
                
            }
        }
    }
}
