using System.Collections.ObjectModel;

namespace ServerViewModelLib
{
    /// <summary>
    /// A node of the trees the lists show: lifts, groups, users and storage folders.
    /// </summary>
    public interface IHierarchicalItem
    {
        string Name { get; set; }
        bool IsSelected { get; set; }
        bool IsEnabled { get; set; }
        bool IsExpanded { get; set; }
        IHierarchicalItem Parent { get; set; }
        ObservableCollection<IHierarchicalItem> Items { get; }
        string Path { get; }
        string Separator { get; }
    }

    /// <summary>
    /// An item of a plain selectable list.
    /// </summary>
    public interface IBaseItem
    {
        string Name { get; set; }
        bool IsSelected { get; set; }
    }
}
