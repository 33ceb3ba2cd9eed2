using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Delivery
{
    ///<summary>
    /// One installed component and its version.
    ///</summary>
    public class DeliveryServiceVersion
    {
        ///<summary>Gets or sets the component name.</summary>
        public string Name { get; set; }

        ///<summary>Gets or sets the version.</summary>
        public string Version { get; set; }
    }

    ///<summary>
    /// The installed components and their versions, as the About box lists them.
    ///</summary>
    public class DeliveryServiceVersionList : List<DeliveryServiceVersion>
    {
    }

    ///<summary>
    /// The software-delivery (update) service.
    ///</summary>
    public interface IDeliveryService
    {
        ///<summary>Gets the version of the installed tax forms.</summary>
        string TpsVersionString { get; }

        ///<summary>Lists the installed components.</summary>
        DeliveryServiceVersionList GetInstalledList();

        ///<summary>Lists the application's own assemblies.</summary>
        DeliveryServiceVersionList GetInternalVersionDetails();
    }
}
