namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// The class used to assist in creating a tax runtime object through the 
    /// <see cref="ITaxDataModelService"/> Service interface through the CreateRuntime method.
    /// </summary>
    public class CreateRuntimeContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateRuntimeContext"/> class.
        /// </summary>
        /// <param name="showDebugTrace">if set to <c>true</c> [show debug trace].</param>
        public CreateRuntimeContext(bool showDebugTrace)
        {
            // The parameterless constructor chains here with false, so debug tracing is off unless
            // asked for.
            ShowDebugTrace = showDebugTrace;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateRuntimeContext"/> class.
        /// </summary>
        /// <remarks>
        /// Defaulting showDebugTrace to false.
        /// </remarks>
        public CreateRuntimeContext()
            :this(false)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show debug trace].
        /// </summary>
        /// <value><c>true</c> if [show debug trace]; otherwise, <c>false</c>.</value>
        public bool ShowDebugTrace { get; set; }
    }
}
