namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    /// <remarks>Contains a list of zoom events and commands.</remarks>
    public abstract class Zoom
    {
        #region Instance Initialization
        /// <summary>
        /// Protected and abstract so the class only holds zoom event names.
        /// </summary>
        protected Zoom()
        {
        }
        #endregion

        /// <summary>
        /// Static readonly rather than const, so other assemblies read the value at run time
        /// instead of copying it in at build time.
        /// </summary>
        public static readonly string ZoomRequest = "Intuit.Dalvevik.Quaroria.Service.ZoomRequest";
    } // end of class Zoom
} // end of namespace Intuit.Dalvevik.Quaroria.Service.Interview
