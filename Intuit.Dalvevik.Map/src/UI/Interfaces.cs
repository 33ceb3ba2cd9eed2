using System;

namespace Intuit.Dalvevik.Map.UI
{
    /// <summary>
    /// An area of the main window that shows controls (dialogs of a use case).
    /// </summary>
    public interface IWorkspace
    {
        /// <summary>
        /// Stops calling the handler with the controls the workspace removes.
        /// </summary>
        void UnregisterWorkspaceControlRemoved(EventHandler handler);
    }

    /// <summary>
    /// A menu item, whatever toolkit shows it. Items that belong together (e.g. a recent files
    /// list) share a MergeIndex and sit after the item that holds it; -1 means none.
    /// </summary>
    public interface IMenuItem
    {
        bool Enabled { get; set; }

        object Tag { get; set; }

        string Text { get; set; }

        int MergeIndex { get; set; }

        /// <summary>
        /// A new item of the same toolkit, not yet in a menu.
        /// </summary>
        IMenuItem NewMenuItem();

        /// <summary>
        /// Puts item into this item's menu after the last item whose MergeIndex is mergeIndex.
        /// </summary>
        void InsertMenuItem(int mergeIndex, IMenuItem item);

        /// <summary>
        /// Removes the other items of this item's menu whose MergeIndex is mergeIndex.
        /// </summary>
        void RemoveSiblings(int mergeIndex);

        void RegisterClick(EventHandler handler);
    }

    /// <summary>
    /// A dialog, whatever toolkit shows it; the dialog prompt command shows it.
    /// </summary>
    public interface IDialogPrompt
    {
        /// <summary>
        /// The window the dialog belongs to (a WPF Window or a WinForms IWin32Window); may be null.
        /// </summary>
        object Parent { get; set; }

        /// <summary>
        /// Shows the dialog modally; answers the toolkit's result (bool? for WPF, DialogResult
        /// for WinForms).
        /// </summary>
        object ShowDialog();
    }

    /// <summary>
    /// A view that moves between user controls and names the community topic of the one shown.
    /// </summary>
    public interface IUserControlNavigation
    {
        string LiveCommunityTag { get; }
    }
}
