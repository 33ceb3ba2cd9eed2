// Stands in for the sign-in (identity) service: nobody can sign in here; the tokens held per
// scope are kept in memory and dropped on sign-out.
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Authentication
{
    ///<summary>
    /// The sign-in service.
    ///</summary>
    public class AuthenticationImpl : IAuthentication
    {
        private readonly Dictionary<ScopeType, string> myTokens = new Dictionary<ScopeType, string>();

        ///<summary>Gets the signed-in user id, empty when nobody signed in.</summary>
        public string GetCurrentUserId()
        {
            return myTokens.Count > 0 ? CurrentUserId : string.Empty;
        }

        ///<summary>Gets or sets the user the tokens belong to.</summary>
        internal string CurrentUserId { get; set; }

        ///<summary>Holds a token for a scope.</summary>
        internal void SignIn(string userId, ScopeType scope, string token)
        {
            CurrentUserId = userId;
            myTokens[scope] = token;
        }

        ///<summary>Drops the token of a scope.</summary>
        public void SignOut(ScopeType scope)
        {
            myTokens.Remove(scope);
        }
    }
}
