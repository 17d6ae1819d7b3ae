using SpinFire.Controls.TreeListView;

namespace SpinFire.Library.Interfaces
{
    /// <summary>
    /// A node of the library tree (folder, file, connection or Centro item): selectable, holding
    /// its children, sortable by property name, and filtered together with its subtree.
    /// </summary>
    public interface INavTreeItemModel : ISelectable, IParent, ITreeSort
    {
        string Name { get; }

        string Path { get; }

        void SetFilterRecursive(bool isFiltered);

        void DeleteChildren();
    }
}
