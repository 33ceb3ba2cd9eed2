namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <summary>
    /// Handles a navigation request by its kind; each <see cref="NavigationEventArgs"/> calls the
    /// overload for its own type from accept.
    /// </summary>
    public interface INavigationLocationVisitor
    {
        /// <summary>
        /// Navigates to a location in the INTERVIEW section; true when handled.
        /// </summary>
        bool visit(InterviewNavigationEventArgs args);

        /// <summary>
        /// Navigates to a location in the EZSTEP section; true when handled.
        /// </summary>
        bool visit(EZStepNavigationEventArgs args);

        /// <summary>
        /// Navigates to a location named by a tag; true when handled.
        /// </summary>
        bool visit(ExplicitNavigationEventArgs args);
    }
}
