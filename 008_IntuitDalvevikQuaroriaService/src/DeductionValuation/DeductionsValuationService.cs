namespace Intuit.Dalvevik.Quaroria.Service.DeductionValuation
{
    ///<summary>
    /// The item whose deduction value is asked for.
    ///</summary>
    public class DeductionsValuationContext
    {
    }

    ///<summary>
    /// Asks the user for deduction values; true when the user saved them.
    ///</summary>
    public delegate bool RetreiveValuationsHandler(DeductionsValuationContext context);

    ///<summary>
    /// Values donated items: the application registers the dialog that asks the user.
    ///</summary>
    public class DeductionsValuationService
    {
        private static readonly DeductionsValuationService myInstance = new DeductionsValuationService();
        private RetreiveValuationsHandler myHandler;

        ///<summary>Gets the service.</summary>
        public static DeductionsValuationService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Registers (or with null, removes) the handler that asks the user.</summary>
        public void RegisterValuationRetrievalHandler(RetreiveValuationsHandler handler)
        {
            myHandler = handler;
        }
    }
}
