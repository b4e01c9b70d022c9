// Stand-in for Telerik UI for WPF (not served by any registry): the grid view, built on the stock
// DataGrid. Rows are GridViewRow and cells GridViewCell (Themes/Generic.xaml gives the row the
// cells presenter that makes them); FilterDescriptors filter the rows for real.
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public partial class RadGridView : DataGrid
    {
        private readonly FilterDescriptorCollection filterDescriptors = new FilterDescriptorCollection();

        static RadGridView()
        {
            // Like the Telerik grid, no empty row for new items unless asked for.
            CanUserAddRowsProperty.OverrideMetadata(typeof(RadGridView), new FrameworkPropertyMetadata(false));
        }

        public RadGridView()
        {
            filterDescriptors.CollectionChanged += FilterDescriptors_CollectionChanged;
        }

        /// <summary>A row is shown only when every descriptor passes it.</summary>
        public FilterDescriptorCollection FilterDescriptors
        {
            get { return filterDescriptors; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        private void FilterDescriptors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (filterDescriptors.Count == 0)
                Items.Filter = null;
            else
                Items.Filter = item => filterDescriptors.All(d => d.PassesFilter(item));
        }
    }

    /// <summary>
    /// A grid column with the control that filters it. Its cell shows CellTemplate applied to the
    /// row's item when one is set, else the text of the column's binding.
    /// </summary>
    public partial class GridViewColumn : DataGridTextColumn
    {
        public IFilteringControl FilteringControl { get; set; }

        public DataTemplate CellTemplate { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate == null)
                return base.GenerateElement(cell, dataItem);
            var presenter = new ContentPresenter { ContentTemplate = CellTemplate };
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding());
            return presenter;
        }
    }

    public partial class GridViewDataColumn : GridViewColumn
    {
        /// <summary>The binding that reads the cell's value from the row's item.</summary>
        public BindingBase DataMemberBinding
        {
            get { return Binding; }
            set { Binding = value; }
        }
    }

    /// <summary>The control that sets a column's filter.</summary>
    public partial interface IFilteringControl
    {
        void Prepare(GridViewColumn column);
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public partial class GridViewRow : DataGridRow
    {
        static GridViewRow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridViewRow), new FrameworkPropertyMetadata(typeof(GridViewRow)));
        }
    }

    /// <summary>Makes the row's cells GridViewCell.</summary>
    public partial class GridViewCellsPresenter : DataGridCellsPresenter
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewCell();
        }
    }

    public partial class GridViewCell : DataGridCell
    {
        public new GridViewColumn Column
        {
            get { return base.Column as GridViewColumn; }
        }

        /// <summary>The value the column's binding reads from the row's item.</summary>
        public object Value
        {
            get
            {
                var column = base.Column as DataGridBoundColumn;
                if (column == null || column.Binding == null)
                    return null;
                var probe = new FrameworkElement { DataContext = DataContext };
                probe.SetBinding(TagProperty, column.Binding);
                return probe.Tag;
            }
        }
    }
}

namespace Telerik.Windows.Data
{
    public partial class FilterDescriptorCollection : System.Collections.ObjectModel.ObservableCollection<IFilterDescriptor>
    {
    }

    public partial interface IFilterDescriptor
    {
        bool PassesFilter(object item);
    }

    public enum FilterOperator
    {
        IsEqualTo,
        Contains
    }

    /// <summary>Compares the item's Member property (a dotted path) with Value.</summary>
    public partial class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor()
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            Member = member;
            Operator = filterOperator;
            Value = value;
        }

        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }

        public bool PassesFilter(object item)
        {
            object actual = item;
            foreach (string name in (Member ?? "").Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                var property = actual == null ? null : actual.GetType().GetProperty(name);
                actual = property == null ? null : property.GetValue(actual, null);
            }
            if (Operator == FilterOperator.Contains)
                return actual != null && Value != null && actual.ToString().IndexOf(Value.ToString(), System.StringComparison.CurrentCultureIgnoreCase) >= 0;
            return Equals(actual, Value) || (actual != null && Value != null && actual.ToString() == Value.ToString());
        }
    }
}
