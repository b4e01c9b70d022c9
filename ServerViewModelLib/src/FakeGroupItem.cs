/*
 * A hierarchy node that holds only a settable name, parent and flag state. Path, Separator and
 * Items always return null, so it has no location or children of its own.
 */
using System.Collections.ObjectModel;

namespace ServerViewModelLib
{
    public class FakeGroupItem : IHierarchicalItem
    {
        public FakeGroupItem(string name)
        {
            this.Name = name;
        }

        #region IHierarchicalItem Members

        public string Name { get; set;  }

        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; }

        public string Path { get { return null;  } }

        public string Separator { get { return null; } }

        /// <summary>
        /// Code that walks Items must handle null here, not an empty collection.
        /// </summary>
        public ObservableCollection<IHierarchicalItem> Items { get { return null;  } }

        public bool IsExpanded { get;set;}

        public IHierarchicalItem Parent { get; set; }

        public bool IsNotSortedGroup { get; set; }

        #endregion
    }
}
