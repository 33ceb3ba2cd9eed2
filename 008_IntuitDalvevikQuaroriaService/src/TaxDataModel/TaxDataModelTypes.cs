using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    // The tax data model's objects as the request contexts name them; the tax engine gives them
    // their content.

    ///<summary>
    /// A copy of a container (a form or worksheet) in a tax return.
    ///</summary>
    public class ContainerCopy
    {
    }

    ///<summary>
    /// A copy of a group (a return or a part of it) in a tax return.
    ///</summary>
    public class GroupCopy
    {
    }

    ///<summary>
    /// The template a group copy is made from.
    ///</summary>
    public class GroupTemplate
    {
    }

    ///<summary>
    /// The address of a field value in a tax return.
    ///</summary>
    public class ValueAddress
    {
    }

    ///<summary>
    /// A tax return document.
    ///</summary>
    public class TaxReturnDocument
    {
    }

    ///<summary>
    /// Carries out the transfer of a prior return.
    ///</summary>
    public interface ITransferHelper
    {
    }

    ///<summary>
    /// How a container copy dependency is met.
    ///</summary>
    public enum ContainerCopyDependencyType
    {
        None,
    }

    ///<summary>
    /// The result of listing or getting tax returns.
    ///</summary>
    public enum ListTaxReturnsResult
    {
        Success,
        Failure,
    }

    ///<summary>
    /// The result of saving a tax return.
    ///</summary>
    public enum TaxReturnSaveResult
    {
        Success,
        Failure,
    }

    ///<summary>
    /// Tells which container copy an event concerns.
    ///</summary>
    public class ContainerCopyEventArgs : EventArgs
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ContainerCopyEventArgs"/> class.
        ///</summary>
        ///<param name="copy">The container copy.</param>
        public ContainerCopyEventArgs(ContainerCopy copy)
        {
            Copy = copy;
        }

        ///<summary>
        /// Gets the container copy.
        ///</summary>
        public ContainerCopy Copy { get; private set; }
    }
}
