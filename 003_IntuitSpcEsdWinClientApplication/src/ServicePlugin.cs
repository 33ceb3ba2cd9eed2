/*
 * Base for plugins that ServiceGateway creates by type name and then runs through Start and Stop;
 * creation calls a public parameterless constructor, so subclasses must supply one.
 */
using System;

namespace Intuit.Spc.Esd.WinClient.Application.UpdateService
{
    [Serializable]
    public abstract class ServicePlugin
    {
        String mName;

        public ServicePlugin(String name)
        {
            mName = name;
        }

        public String PluginName
        {
            get { return mName; }
        }

        public abstract void Start();

        public abstract void Stop();
    }
}
