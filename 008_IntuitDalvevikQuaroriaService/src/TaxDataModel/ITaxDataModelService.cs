using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// The front end of the tax calculation engine.
    ///</summary>
    public interface ITaxDataModelService
    {
        ///<summary>
        /// Raised when the calculations on a container copy are complete.
        ///</summary>
        event EventHandler<ContainerCopyEventArgs> CalcsCompleteOnContainer;
    }
}
