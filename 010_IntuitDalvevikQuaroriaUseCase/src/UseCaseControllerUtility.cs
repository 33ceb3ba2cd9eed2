/*
 * Tears down a side bar user control and its expanded and collapsed children so that they no
 * longer refer to their data or content. The side bar's view model is unloaded first. Then each
 * child found by name is emptied, and the outer control is emptied last. A null control does
 * nothing.
 */
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel;
using System.Windows;
using System.Windows.Data;

namespace Intuit.Dalvevik.Quaroria.UseCase
{
    public static class UseCaseControllerUtility
    {
        public static void CleanUpSideBarUserControl(SideBarUC sideBarUserControl)
        {
            if (sideBarUserControl != null)
            {
                // Dispose view model first, becaue user control might be bing owned by the
                // view model
                if (sideBarUserControl.DataContext is SideBarViewModel)
                {
                    SideBarViewModel sbViewModel = sideBarUserControl.DataContext as SideBarViewModel;
                    if (sbViewModel != null)
                        sbViewModel.Unload();
                }

                // If the name is missing or the element has another type, FindName gives null here
                // and this block is skipped.
                SideBarExpandedUC sideBarExpandedUserControl = sideBarUserControl.FindName("sideBarExpandedUC") as SideBarExpandedUC;
                if (sideBarExpandedUserControl != null)
                {
                    // Bindings are cleared only while the control is visible; a hidden control
                    // keeps them and only loses its data context and content.
                    if (sideBarExpandedUserControl.IsVisible)
                        BindingOperations.ClearAllBindings(sideBarExpandedUserControl);

                    sideBarExpandedUserControl.DataContext = null;
                    sideBarExpandedUserControl.Content = null;
                    sideBarExpandedUserControl = null;
                }

                SideBarCollapsedUC sideBarCollapsedUserControl = sideBarUserControl.FindName("sideBarCollapsedUC") as SideBarCollapsedUC;
                if (sideBarCollapsedUserControl != null)
                {
                    if (sideBarCollapsedUserControl.IsVisible)
                        BindingOperations.ClearAllBindings(sideBarCollapsedUserControl);

                    sideBarCollapsedUserControl.DataContext = null;
                    sideBarCollapsedUserControl.Content = null;
                    sideBarCollapsedUserControl = null;
                }

                // The outer control is cleared after its children, with the same visibility rule
                // for bindings.
                if (sideBarUserControl.IsVisible)
                    BindingOperations.ClearAllBindings(sideBarUserControl);

                sideBarUserControl.DataContext = null;
                sideBarUserControl.Content = null;
                sideBarUserControl = null;
            }

        }
    }
}
