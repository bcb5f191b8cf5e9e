namespace AlvaTix
{
    /// <summary>
    /// Tree item whose parent must be a job item.
    /// </summary>
    public class FormTreeViewItem : TreeViewItem
    {
        public FormTreeViewItem(string name, string path, JobTreeViewItem parent)
            : base(name, path, parent)
        { }
    }
}
