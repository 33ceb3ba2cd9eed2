/*
 * Adapts WinForms objects to the toolkit-neutral IDialogPrompt and IMenuItem.
 * CommonDialogPromptProxy shows a common dialog, owned by Parent when Parent is an IWin32Window.
 * ToolStripMenuItemProxy wraps the ToolStripItem that raised an event and edits the item
 * collection of the menu that owns it. In that collection, items sharing a MergeIndex form a group
 * placed after the wrapped item.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// A WinForms common dialog (open, save, ...) as an IDialogPrompt.
    /// </summary>
    public class CommonDialogPromptProxy : IDialogPrompt
    {
        private readonly CommonDialog myDialog;

        public CommonDialogPromptProxy(CommonDialog dialog)
        {
            if (dialog == null) throw new ArgumentNullException("dialog");
            myDialog = dialog;
        }

        public object Parent { get; set; }

        /// <summary>
        /// Answers the DialogResult.
        /// </summary>
        public object ShowDialog()
        {
            // A null Parent, or one of another type such as a WPF Window, falls back to an unowned
            // dialog.
            IWin32Window owner = Parent as IWin32Window;
            return owner != null ? myDialog.ShowDialog(owner) : myDialog.ShowDialog();
        }
    }

    /// <summary>
    /// A WinForms ToolStripMenuItem (the sender of its events) as an IMenuItem.
    /// </summary>
    public class ToolStripMenuItemProxy : IMenuItem
    {
        private readonly ToolStripItem myItem;

        public ToolStripMenuItemProxy(object sender)
        {
            // Any ToolStripItem is accepted, not only menu items.
            myItem = sender as ToolStripItem;
            if (myItem == null) throw new ArgumentException("sender is not a ToolStripItem", "sender");
        }

        public bool Enabled
        {
            get { return myItem.Enabled; }
            set { myItem.Enabled = value; }
        }

        public object Tag
        {
            get { return myItem.Tag; }
            set { myItem.Tag = value; }
        }

        public string Text
        {
            get { return myItem.Text; }
            set { myItem.Text = value; }
        }

        public int MergeIndex
        {
            get { return myItem.MergeIndex; }
            set { myItem.MergeIndex = value; }
        }

        public IMenuItem NewMenuItem()
        {
            return new ToolStripMenuItemProxy(new ToolStripMenuItem());
        }

        public void InsertMenuItem(int mergeIndex, IMenuItem item)
        {
            ToolStripItemCollection items = Siblings();
            // The insertion point starts just after the wrapped item and moves past the last
            // matching item at or after it. For [A(self), B(5), C(5), D(-1)] and mergeIndex 5, at
            // goes 1→2→3, so the new item lands before D.
            int at = items.IndexOf(myItem) + 1;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].MergeIndex == mergeIndex && i >= at)
                {
                    at = i + 1;
                }
            }
            // The cast throws unless item is a ToolStripMenuItemProxy, such as one from
            // NewMenuItem.
            items.Insert(at, ((ToolStripMenuItemProxy)item).myItem);
        }

        public void RemoveSiblings(int mergeIndex)
        {
            ToolStripItemCollection items = Siblings();
            // Walking backwards keeps the indices of unvisited items valid while RemoveAt shifts
            // later ones. The wrapped item stays even when its own MergeIndex matches.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] != myItem && items[i].MergeIndex == mergeIndex)
                {
                    items.RemoveAt(i);
                }
            }
        }

        public void RegisterClick(EventHandler handler)
        {
            myItem.Click += handler;
        }

        private ToolStripItemCollection Siblings()
        {
            // A fresh NewMenuItem has no Owner, so insert and remove only work on an item already
            // placed in a menu.
            if (myItem.Owner == null)
            {
                throw new InvalidOperationException("The menu item is in no menu");
            }
            return myItem.Owner.Items;
        }
    }
}
