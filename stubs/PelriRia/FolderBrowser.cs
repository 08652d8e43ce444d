// Stand-in for the Windows shell (Shell32) and the maker's folder tree (PelriRia.Windows.Forms),
// over this machine's file system. A symbolic link is this platform's shortcut.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Shell32
{
    /// <summary>A shell item: a folder, or a virtual item whose path begins "::".</summary>
    public class FolderItem
    {
        public FolderItem(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; private set; }
        public string Path { get; private set; }

        /// <summary>
        /// This is true only for a symbolic link, and never where the path separator is not '/',
        /// because LinkTarget returns null there. The Shell32 FolderItem reports Windows shortcut
        /// (.lnk) files instead.
        /// </summary>
        public bool IsLink { get { return LinkTarget(Path) != null; } }

        public object GetLink
        {
            get
            {
                string target = LinkTarget(Path);
                return target == null ? null : new ShellLink(new FolderItem(System.IO.Path.GetFileName(target), target));
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>The full path a symbolic link points to, or null for anything else.</summary>
        internal static string LinkTarget(string path)
        {
            if (path.StartsWith("::") || System.IO.Path.DirectorySeparatorChar != '/')
                return null;
            byte[] buffer = new byte[4096];
            int n = readlink(path.TrimEnd('/'), buffer, buffer.Length);
            if (n <= 0)
                return null;
            string target = Encoding.UTF8.GetString(buffer, 0, n);
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path.TrimEnd('/')), target));
        }
    }

    public interface IShellLinkDual2
    {
        FolderItem Target { get; }
    }

    internal class ShellLink : IShellLinkDual2
    {
        internal ShellLink(FolderItem target) { Target = target; }

        public FolderItem Target { get; private set; }
    }
}

namespace PelriRia.Windows.Forms
{
    public enum CheckboxBehaviorMode { None, SingleChecked, RecursiveChecked }

    [Flags]
    public enum DriveTypes
    {
        NoRootDirectory = 1,
        RemovableDisk = 2,
        LocalDisk = 4,
        NetworkDrive = 8,
        CompactDisc = 16,
        RAMDisk = 32
    }

    public class TreeNodePath : TreeNode
    {
        public TreeNodePath(string text, string path) : base(text)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>Lists the shell's items: the Desktop root, the virtual Computer and real folders.</summary>
    public class TreeViewFolderBrowserDataProviderShell32
    {
        public const string ComputerPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        /// <summary>Shows virtual shell items (Computer) beside real folders.</summary>
        public bool ShowAllShellObjects { get; set; }

        internal Shell32.FolderItem Root(Environment.SpecialFolder folder)
        {
            string path = Environment.GetFolderPath(folder);
            if (!Directory.Exists(path))
                path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return new Shell32.FolderItem(folder.ToString(), path);
        }

        internal IEnumerable<Shell32.FolderItem> Children(Shell32.FolderItem item, bool root)
        {
            List<Shell32.FolderItem> items = new List<Shell32.FolderItem>();
            if (root && ShowAllShellObjects)
                items.Add(new Shell32.FolderItem("Computer", ComputerPath));
            // The virtual Computer item lists only the root of the system folder's drive, or of
            // the temporary folder when there is no system folder. The Windows shell's Computer
            // folder holds every drive.
            if (item.Path == ComputerPath)
            {
                string system = Path.GetPathRoot(Environment.SystemDirectory.Length != 0 ? Environment.SystemDirectory : Path.GetTempPath());
                items.Add(new Shell32.FolderItem(system, system));
                return items;
            }
            try
            {
                string[] dirs = Directory.GetDirectories(item.Path);
                Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
                foreach (string dir in dirs)
                    items.Add(new Shell32.FolderItem(Path.GetFileName(dir), dir));
            }
            catch (Exception)
            {
            }
            return items;
        }
    }

    /// <summary>A tree of folders; each node is a TreeNodePath whose Tag is a Shell32.FolderItem.</summary>
    public class TreeViewFolderBrowser : TreeView
    {
        private const string Placeholder = "...";

        public TreeViewFolderBrowserDataProviderShell32 DataSource { get; set; }
        public DriveTypes DriveTypes { get; set; }
        public CheckboxBehaviorMode CheckboxBehaviorMode { get; set; }
        public Environment.SpecialFolder RootFolder { get; set; }
        public StringCollection SelectedDirectories { get; set; }

        /// <summary>Puts the root (the Desktop) at Nodes[0]; subfolders come when a node expands.</summary>
        public void Populate()
        {
            Nodes.Clear();
            if (DataSource == null)
                return;
            Shell32.FolderItem root = DataSource.Root(RootFolder);
            TreeNodePath node = NewNode(root);
            Nodes.Add(node);
            Fill(node, true);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            TreeNodePath node = e.Node as TreeNodePath;
            if (node != null && node.Nodes.Count == 1 && node.Nodes[0].Text == Placeholder && !(node.Nodes[0] is TreeNodePath))
                Fill(node, false);
            base.OnBeforeExpand(e);
        }

        private void Fill(TreeNodePath node, bool root)
        {
            BeginUpdate();
            node.Nodes.Clear();
            foreach (Shell32.FolderItem item in DataSource.Children((Shell32.FolderItem)node.Tag, root))
                node.Nodes.Add(NewNode(item));
            EndUpdate();
        }

        private static TreeNodePath NewNode(Shell32.FolderItem item)
        {
            TreeNodePath node = new TreeNodePath(item.Name, item.Path);
            node.Tag = item;
            node.Nodes.Add(new TreeNode(Placeholder));
            return node;
        }
    }
}
