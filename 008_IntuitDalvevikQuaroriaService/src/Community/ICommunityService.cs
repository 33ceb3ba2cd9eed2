namespace Intuit.Dalvevik.Quaroria.Service.Community
{
    ///<summary>
    /// The user community: shows the questions asked about the current screen.
    ///</summary>
    public interface ICommunityService
    {
        ///<summary>Gets or sets the tags of the current screen.</summary>
        string Tags { get; set; }
    }
}
