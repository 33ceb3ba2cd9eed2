// Stands in for the user community server: keeps the tags of the screens shown, in order.
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Community
{
    ///<summary>
    /// The community service.
    ///</summary>
    public class CommunityService : ICommunityService
    {
        private readonly List<string> myHistory = new List<string>();
        private string myTags;

        ///<summary>Gets or sets the tags of the current screen.</summary>
        public string Tags
        {
            get { return myTags; }
            set
            {
                myTags = value;
                myHistory.Add(value);
            }
        }

        ///<summary>Gets the tags set so far.</summary>
        public IList<string> History
        {
            get { return myHistory; }
        }
    }
}
