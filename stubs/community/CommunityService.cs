// Stands in for the user community server: keeps the tags of the screen shown.
namespace Intuit.Dalvevik.Quaroria.Service.Community
{
    ///<summary>
    /// The community service.
    ///</summary>
    public class CommunityService : ICommunityService
    {
        ///<summary>Gets or sets the tags of the current screen.</summary>
        public string Tags { get; set; }
    }
}
