using System;
using System.Threading;
using Intuit.Spc.Esd.WinClient.Application.UpdateService;

namespace UpdateServiceHost
{
    /// <summary>
    /// An example plugin: says where it runs, then ticks once a second until stopped.
    /// </summary>
    public class HeartbeatPlugin : ServicePlugin
    {
        private Timer timer;
        private int beats;

        public HeartbeatPlugin() : base("heartbeat")
        {
        }

        public override void Start()
        {
            Console.WriteLine(PluginName + " started in AppDomain '" + AppDomain.CurrentDomain.FriendlyName + "'");
            timer = new Timer(state => Console.WriteLine(PluginName + " beat " + Interlocked.Increment(ref beats)), null, 1000, 1000);
        }

        public override void Stop()
        {
            timer.Dispose();
            Console.WriteLine(PluginName + " stopped after " + beats + " beats");
        }
    }

    /// <summary>
    /// Hosts a service plugin the way the update service does: a ServiceGateway made in a second
    /// AppDomain loads the named assembly, creates the named ServicePlugin subclass and starts it.
    /// Usage: UpdateServiceHost.exe [assembly [type [seconds]]]; the default is this program's
    /// HeartbeatPlugin for 3 seconds.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string assembly = args.Length > 0 ? args[0] : typeof(HeartbeatPlugin).Assembly.GetName().Name;
            string type = args.Length > 1 ? args[1] : typeof(HeartbeatPlugin).FullName;
            int seconds = args.Length > 2 ? int.Parse(args[2]) : 3;

            AppDomain domain = AppDomain.CreateDomain("UpdateService", null, AppDomain.CurrentDomain.SetupInformation);
            ServiceGateway gateway = (ServiceGateway)domain.CreateInstanceAndUnwrap(typeof(ServiceGateway).Assembly.FullName, typeof(ServiceGateway).FullName);
            gateway.AssemblyName = assembly;
            gateway.ServicePluginTypeName = type;
            gateway.Start();
            Thread.Sleep(seconds * 1000);
            gateway.Stop();
            AppDomain.Unload(domain);
        }
    }
}
