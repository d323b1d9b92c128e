using System;
using System.ServiceProcess;

namespace Quaretix.InShop.Modules.Scheduler.Monitor
{
    /// <summary>
    /// InshopSchedulerMonitor.exe start|stop &lt;service&gt;: starts or stops the service through the
    /// Windows service manager and waits for its state. Exit code 0 done, -1 wrong command line,
    /// -2 service not installed, -3 the service manager refused (or there is none), -4 the state
    /// was not reached in time.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "start" && args[0] != "stop"))
                return -1;
            ServiceController service = new ServiceController(args[1]);
            try
            {
                // The status of a service the manager does not know throws InvalidOperationException.
                ServiceControllerStatus status = service.Status;
            }
            catch (InvalidOperationException)
            {
                return -2;
            }
            catch (Exception)
            {
                return -3;
            }
            try
            {
                if (args[0] == "start")
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                else
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return -4;
            }
            catch (Exception)
            {
                return -3;
            }
            return 0;
        }
    }
}
