using System;
using System.IO;
using System.Windows.Forms;
using ShellDll;

namespace Intuit.Tax.Installers.Setup
{
    public class SelectedFolderChangedEventArgs : EventArgs
    {
        public SelectedFolderChangedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public delegate void SelectedFolderChangedEventHandler(object sender, SelectedFolderChangedEventArgs e);

    /// <summary>
    /// A folder tree over the shell's folders, filled as folders are opened. Each node's Tag is its ShellItem.
    /// </summary>
    public class Browser : UserControl
    {
        private TreeView m_tree;

        public event SelectedFolderChangedEventHandler SelectedFolderChanged;

        public Browser()
        {
            m_tree = new TreeView();
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            m_tree.BeforeExpand += (s, e) => FillChildren(e.Node);
            m_tree.AfterSelect += (s, e) =>
            {
                SelectedFolderChangedEventHandler handler = SelectedFolderChanged;
                if (handler != null && e.Node != null)
                {
                    handler(this, new SelectedFolderChangedEventArgs(ShellItem.GetRealPath((ShellItem)e.Node.Tag)));
                }
            };
            Controls.Add(m_tree);
        }

        public ShellBrowser ShellBrowser { get; set; }

        /// <summary>
        /// The folder the tree starts at.
        /// </summary>
        public SpecialFolders StartUpDirectory { get; set; }

        /// <summary>
        /// The selected folder's node; a node that is not in the tree is not selected.
        /// </summary>
        public TreeNode SelectedNode
        {
            get { return m_tree.SelectedNode; }
            set
            {
                // A node from another tree is silently ignored and the selection stays.
                if (value == null || value.TreeView == m_tree)
                {
                    m_tree.SelectedNode = value;
                }
            }
        }

        private static TreeNode NewNode(ShellItem item)
        {
            TreeNode node = new TreeNode(item.Text);
            node.Tag = item;
            // This placeholder child has a null Tag. It makes the expand arrow show before the
            // subfolders are read.
            node.Nodes.Add(new TreeNode(""));
            return node;
        }

        private void FillChildren(TreeNode node)
        {
            // The placeholder is replaced only once. A folder with no subfolders ends up empty and
            // is not read again, so folders made later must come in through AddNewFolder.
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
            {
                node.Nodes.Clear();
                foreach (ShellItem child in ((ShellItem)node.Tag).GetSubFolders())
                {
                    node.Nodes.Add(NewNode(child));
                }
            }
        }

        private TreeNode Root()
        {
            // The root is built on first use only; changing StartUpDirectory or ShellBrowser
            // afterwards does not rebuild it.
            if (m_tree.Nodes.Count == 0)
            {
                ShellBrowser browser = ShellBrowser ?? new ShellBrowser();
                ShellItem start = browser.GetSpecialFolder(StartUpDirectory);
                // The tree starts at the drive root of the start folder, not the folder itself:
                // C:\Users\me\Documents gives C:\.
                m_tree.Nodes.Add(NewNode(new ShellItem(Path.GetPathRoot(Path.GetFullPath(start.Path)))));
            }
            return m_tree.Nodes[0];
        }

        /// <summary>
        /// Opens the tree down to the folder (or its deepest existing parent) and selects it.
        /// </summary>
        public void SelectPath(string path, bool expand)
        {
            // Backslashes become the platform separator and the trailing separator is dropped, so
            // "C:\Temp\" and "C:\Temp" match.
            string full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
            TreeNode node = Root();
            string rootPath = ((ShellItem)node.Tag).Path.TrimEnd(Path.DirectorySeparatorChar);
            // A path on another drive than the root leaves the selection unchanged.
            if (!full.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            foreach (string part in full.Substring(rootPath.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The level is read before its children are searched, because an unread node holds
                // only the placeholder.
                FillChildren(node);
                TreeNode next = null;
                foreach (TreeNode child in node.Nodes)
                {
                    if (string.Equals(child.Text, part, StringComparison.OrdinalIgnoreCase))
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    // The first missing part ends the walk; the deepest node found is selected.
                    break;
                }
                if (expand)
                {
                    node.Expand();
                }
                node = next;
            }
            m_tree.SelectedNode = node;
            node.EnsureVisible();
        }

        /// <summary>
        /// Adds the folder just made under parent to the tree.
        /// </summary>
        public void AddNewFolder(TreeNode parent, string path)
        {
            // Reading the children first keeps the new node from being added beside the
            // placeholder. It also keeps it from being added twice when the read already lists it.
            FillChildren(parent);
            foreach (TreeNode child in parent.Nodes)
            {
                // Compared case-sensitively, unlike the matching in SelectPath.
                if (ShellItem.GetRealPath((ShellItem)child.Tag) == path)
                {
                    return;
                }
            }
            parent.Nodes.Add(NewNode(new ShellItem(path)));
        }
    }
}
