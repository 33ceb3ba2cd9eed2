// Stands in for the sign-in (identity) service: nobody can sign in here, so no user is signed in
// and there is no token to drop.
namespace Intuit.Dalvevik.Quaroria.Service.Authentication
{
    ///<summary>
    /// The sign-in service.
    ///</summary>
    public class AuthenticationImpl : IAuthentication
    {
        ///<summary>Gets the signed-in user id: empty, as nobody signed in.</summary>
        public string GetCurrentUserId()
        {
            return string.Empty;
        }

        ///<summary>Signs out of a scope; nobody is signed in.</summary>
        public void SignOut(ScopeType scope)
        {
        }
    }
}
