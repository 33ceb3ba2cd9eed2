namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Simple structure of Name and value pairs
    /// </summary>
    public class SimpleNameValue
    {
        /// <summary>
        /// Display name for an answer choice.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The stored answer value; it may be any object.
        /// </summary>
        public object Value
        {
            get;
            set;
        }
    }
}
