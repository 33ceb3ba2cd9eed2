namespace Intuit.Dalvevik.Quaroria.Service.Registration
{
    /// <summary>
    /// Constant values for registration service.
    /// </summary>
    /// <remarks>Implements: wi99665.</remarks>
    public class RegistrationConst
    {
        /// <summary>
        /// The key for registration successful.
        /// </summary>
        public const string RegistrationSuccessfulKey
            = "Intuit.Dalvevik.Quaroria.Service.Registration.RegistrationSuccessful";

    }
}
