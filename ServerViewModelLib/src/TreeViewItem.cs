/*
 * A tree node that raises a change for each settable member, so a bound tree view follows edits.
 * Each node owns its child collection, and Path is built on every read by walking up the Parent
 * chain. Adding a node to Items does not set its Parent, so whoever builds the tree sets both.
 */
using System.Collections.ObjectModel;
using AppLib;

namespace ServerViewModelLib
{
    /// <summary>
    /// A tree node whose members are all settable and notify their changes; the path joins the
    /// parents' names with the separator.
    /// </summary>
    public class TreeViewItem : ViewModelBase, IHierarchicalItem
    {
        private string _name;
        private bool _isSelected;
        /// <summary>
        /// Nodes start enabled, while every other flag starts false.
        /// </summary>
        private bool _isEnabled = true;
        private bool _isExpanded;
        private bool _isEditable;
        private IHierarchicalItem _parent;
        private readonly ObservableCollection<IHierarchicalItem> _items = new ObservableCollection<IHierarchicalItem>();

        public string Name
        {
            get { return _name; }
            set { if (value != _name) { _name = value; OnPropertyChanged("Name"); } }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (value != _isSelected) { _isSelected = value; OnPropertyChanged("IsSelected"); } }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (value != _isEnabled) { _isEnabled = value; OnPropertyChanged("IsEnabled"); } }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { if (value != _isExpanded) { _isExpanded = value; OnPropertyChanged("IsExpanded"); } }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set { if (value != _isEditable) { _isEditable = value; OnPropertyChanged("IsEditable"); } }
        }

        public IHierarchicalItem Parent
        {
            get { return _parent; }
            set { if (value != _parent) { _parent = value; OnPropertyChanged("Parent"); } }
        }

        /// <summary>
        /// Always the same collection instance, so children are added and removed in place rather
        /// than by replacing the list.
        /// </summary>
        public ObservableCollection<IHierarchicalItem> Items
        {
            get { return _items; }
        }

        public string Path
        {
            // Recursive through the parents: root "A", child "B" and grandchild "C" give "A\B\C",
            // and a node without a parent returns its own Name.
            get { return Parent == null ? Name : Parent.Path + Separator + Name; }
        }

        public string Separator
        {
            get { return "\\"; }
        }
    }
}
