using System;
using System.IO;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;

namespace Intuit.Dalvevik.Quaroria.Service.Authentication
{
    ///<summary>
    /// The sign-in scopes a token is held for.
    ///</summary>
    public enum ScopeType
    {
        DataStore,
        SSO,
        Backup,
    }

    ///<summary>
    /// The outcome of checking credentials.
    ///</summary>
    public enum AuthenticationResultCode
    {
        Success,
        Fail,
        RequiresUserAttention,
    }

    ///<summary>
    /// The password of a protected tax file.
    ///</summary>
    public class AuthenticationCredentialsData
    {
        ///<summary>Gets or sets the password.</summary>
        public string Password { get; set; }

        ///<summary>Gets or sets the security question.</summary>
        public string SecurityQuestion { get; set; }

        ///<summary>Gets or sets the answer to the security question.</summary>
        public string SecurityAnswer { get; set; }
    }

    ///<summary>
    /// What the credentials prompt needs: the file, why it asks, and the credentials so far.
    ///</summary>
    public class AuthenticationContext
    {
        ///<summary>Gets or sets the file.</summary>
        public string FileName { get; set; }

        ///<summary>Gets or sets why the prompt is shown.</summary>
        public AuthenticationResultCode ResultCode { get; set; }

        ///<summary>Gets or sets the credentials.</summary>
        public AuthenticationCredentialsData Credentials { get; set; }
    }

    ///<summary>
    /// Thrown when a file cannot be opened with the credentials given; Code is an
    /// <see cref="AuthenticationResultCode"/>.
    ///</summary>
    public class AuthenticationServiceOperationException : Exception
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="AuthenticationServiceOperationException"/> class.
        ///</summary>
        public AuthenticationServiceOperationException(AuthenticationResultCode code, string message)
            : base(message)
        {
            Code = (int)code;
        }

        ///<summary>Gets the result code.</summary>
        public int Code { get; private set; }
    }

    ///<summary>
    /// Signs the user in and out.
    ///</summary>
    public interface IAuthentication
    {
        ///<summary>Gets the id of the signed-in user, empty when nobody is signed in.</summary>
        string GetCurrentUserId();

        ///<summary>Drops the token of a scope.</summary>
        void SignOut(ScopeType scope);
    }

    ///<summary>
    /// Checks the password of a protected tax file.
    ///</summary>
    public interface IFileProtectionService
    {
        ///<summary>Checks the credentials against the file.</summary>
        AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials);
    }

    ///<summary>
    /// Checks passwords against the security data of tax container files.
    ///</summary>
    public class FileProtectionService : IFileProtectionService
    {
        private static readonly FileProtectionService myInstance = new FileProtectionService();

        ///<summary>Gets the service.</summary>
        public static FileProtectionService Instance
        {
            get { return myInstance; }
        }

        ///<summary>
        /// Success for an unprotected file or the right password; RequiresUserAttention when a
        /// protected file is given no password; Fail for a wrong one. A file that cannot be read
        /// raises FileNotFoundException, which the callers take for "we can't read the file".
        ///</summary>
        public AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials)
        {
            try
            {
                TaxContainerPersistenceService.Instance.ReadFieldValues(fileName, credentials);
                return AuthenticationResultCode.Success;
            }
            catch (AuthenticationServiceOperationException e)
            {
                return (AuthenticationResultCode)e.Code;
            }
            catch (PersistenceException e)
            {
                throw new FileNotFoundException(e.Message, fileName, e);
            }
        }
    }
}
