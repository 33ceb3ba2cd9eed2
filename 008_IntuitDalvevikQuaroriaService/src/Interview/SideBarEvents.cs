namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    /// <remarks>
    /// Contains the events for the interview displays connectable
    /// to an interview presenter.
    /// </remarks>
    public abstract class SideBarEvents
    {
        #region Instance Initialization
        /// <summary>
        /// Protected and abstract so the class only serves as a holder of event name constants.
        /// </summary>
        protected SideBarEvents()
        {
        }
        #endregion

        /// <summary>
        /// The full type-qualified string is the event name, so it is unique across components;
        /// subscribers must match it exactly.
        /// </summary>
        public const string LiveCommunityVisibilityChange = "Intuit.Dalvevik.Quaroria.Service.Interview.SideBarEvents.LiveCommunityVisibilityChange";
    }
}
