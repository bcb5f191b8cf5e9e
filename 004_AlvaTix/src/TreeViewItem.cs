/*
 * Base for tree items with a name, a path, a parent and a list of children. Constructing a child
 * adds it to its parent's list, so the tree is built by construction alone, and a null parent
 * makes a root.
 */
using System.Collections.ObjectModel;

namespace AlvaTix
{
    public abstract class TreeViewItem
    {
        protected TreeViewItem(string name, string path, TreeViewItem parent)
        {
            Name = name;
            Path = path;
            Parent = parent;
            List = new Collection<TreeViewItem>();

            if (parent != null)
            {
                parent.List.Add(this);
            }
        }

        public string Path { get; private set; }

        public string Name { get; private set; }

        public Collection<TreeViewItem> List { get; set; }

        public TreeViewItem Parent { get; private set; }

        /// <summary>
        /// Shows the name when the item is displayed as text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
