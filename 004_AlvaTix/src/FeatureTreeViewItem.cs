/*
 * A tree view item that can only be created with a FormTreeViewItem parent and adds nothing else.
 */
namespace AlvaTix
{
    public class FeatureTreeViewItem : TreeViewItem
    {
        public FeatureTreeViewItem(string name, string path, FormTreeViewItem parent)
            : base(name, path, parent)
        { }
    }
}
