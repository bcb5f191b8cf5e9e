/*
 * Tree item built from a name and path, with null as the base's third argument.
 */
namespace AlvaTix
{
    public class JobTreeViewItem : TreeViewItem
    {
        public JobTreeViewItem( string name, string path)
            : base( name, path, null ) { }
    }
}
