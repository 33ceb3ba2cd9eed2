/*
 * Loads an assembly by name, creates the named ServicePlugin subclass from it and passes Start and
 * Stop on to that instance. As a MarshalByRefObject it can be called through a remoting proxy from
 * another application domain. AssemblyName and ServicePluginTypeName must be set before Start, and
 * Stop does nothing until Start has created the plugin.
 */
using System;
using System.Reflection;

namespace Intuit.Spc.Esd.WinClient.Application.UpdateService
{
    public class ServiceGateway : MarshalByRefObject
    {
        /// <summary>
        /// Stays null until Start creates the plugin, which is why Stop checks it.
        /// </summary>
        ServicePlugin mServicePlugin=null;

        public ServiceGateway()
        {
        }

        public override Object InitializeLifetimeService()
        {
            // Returning null holds the object alive
            // until it is explicitly destroyed(GC'd).
            return null;
        }

        public String AssemblyName { get; set; }
        public String ServicePluginTypeName { get; set; }

        public void Start()
        {
            if (AssemblyName == null)
            {
                throw new ArgumentNullException("AssemblyName");
            }

            if (ServicePluginTypeName == null)
            {
                throw new ArgumentNullException("ServicePluginTypeName");
            }

            // Allows 15 retries after the first try, so at most 16 load attempts, each failed one
            // followed by a one-second pause until the last.
            Assembly asm = LoadAssembly(AssemblyName, 15);
            mServicePlugin = (ServicePlugin)asm.CreateInstance(ServicePluginTypeName);
            mServicePlugin.Start();
        }


        private Assembly LoadAssembly(String assemblyName, int retryCount)
        {
            int retryIndex = 0;
            do
            {
                try
                {
                    return Assembly.Load(assemblyName);
                }
                catch (Exception exc)
                {
                    //timeout and retry logic
                    Console.WriteLine (exc.Message);
                    retryIndex++;
                    // With retryCount 15, the 16th failure makes retryIndex 16 and ends the loop
                    // with a TimeoutException that wraps the last error.
                    if (retryIndex > retryCount)
                    {
                        throw new TimeoutException("Failed to load: '" + assemblyName + "'", exc);
                    }

                    System.Threading.Thread.Sleep(1000);
                }
            }
            while (true);
        }

        public void Stop()
        {
            if (mServicePlugin != null)
            {
                mServicePlugin.Stop();
            }
        }
    }
}
