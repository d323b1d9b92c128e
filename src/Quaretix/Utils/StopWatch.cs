/*
 * Times an interval with the Windows performance counter. Start reads the counter frequency and a
 * start tick, Stop reads a finish tick, and Duration turns the tick difference into seconds.
 */
using System.Runtime.InteropServices; // DllImportAttribute
using System.Security; //SuppressUnmanagedCodeSecurity

namespace Quaretix.Utils {
	public class  StopWatch {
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
	        Reset();
	    }

	    public void Start() {
			QueryPerformanceFrequency(ref m_Frequency);
			QueryPerformanceCounter(ref m_Start);
	    }

	    public void Stop() {
			QueryPerformanceCounter(ref m_Finish);
	    }

	    public void Reset() {
	        m_Start = 0;
	        m_Finish = 0;
			// A non-zero frequency makes Duration read 0 before Start runs.
			m_Frequency = int.MaxValue;
	    }

	    public double Duration {
	        get {
	        	// The 1.0 forces floating division; 5,000,000 ticks at 10,000,000 per second gives
	        	// 0.5.
	        	return  (m_Finish - m_Start) * 1.0 / m_Frequency;
	        }
	    }

		public void WarmUp() {
			Start();
			Stop();
		}
	}
}
