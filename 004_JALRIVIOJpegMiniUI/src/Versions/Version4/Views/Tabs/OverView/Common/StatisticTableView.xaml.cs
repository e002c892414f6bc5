/*
 * Replaces the DataGrid's own sorting with a custom comparer over the rows. The constructor makes
 * the first column the sort column and gives AutoSort to the view model so it can reapply the
 * sort. A header click records the column, flips its direction and installs a fresh comparer on
 * the ListCollectionView. That comparer reads each row's sort property by reflection and hands the
 * pair to a TableSorter picked by SortMemberPath.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.OverView.Common
{
    /// <summary>
    /// Interaction logic for StatisticTableView.xaml
    /// </summary>
    public sealed partial class StatisticTableView : UserControl
    {
        public StatisticTableView()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates DataGrid and its columns; the first
            // column stays the sort column until a header is clicked.
            this.ViewModel.SortCol = this.DataGrid.Columns[0];
            this.ViewModel.SortByColumn = this.AutoSort;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Init();
        }

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            this.ViewModel.SortCol = e.Column;
            DataGrid grid = (DataGrid) sender;
            // A column with no direction yet, or a Descending one, becomes Ascending, and an
            // Ascending one becomes Descending; setting e.Handled keeps the grid's built-in sort
            // from also running.
            e.Column.SortDirection = e.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            if (ApplySort(grid, e.Column))
                e.Handled = true;
        }

        public void AutoSort()
        {
            if (this.ViewModel.SortCol is not null)
                ApplySort(this.DataGrid, this.ViewModel.SortCol);
        }

        /// <summary>
        /// Each column is compared by what it holds (date, count, size, percent, time).
        /// </summary>
        public static bool ApplySort(DataGrid grid, DataGridColumn column)
        {
            IComparer comparer = new TableSorter
            {
                CurrentType = TableSorter.GetSorterType(column.SortMemberPath),
                SortDirection = column.SortDirection.GetValueOrDefault()
            };
            if (CollectionViewSource.GetDefaultView(grid.ItemsSource) is not ListCollectionView lcv)
                throw new Exception(
                    "The ICollectionView associated with the DataGrid must be of type, ListCollectionView");

            // Assigning CustomSort makes the view re-sort; a null SortDirection counts as
            // Ascending because GetValueOrDefault returns the enum's zero value.
            lcv.CustomSort = new DataGridSortComparer(comparer, column.SortDirection.GetValueOrDefault(),
                                                      column.SortMemberPath);

            return true;
        }

        private sealed class DataGridSortComparer : IComparer
        {
            private IComparer comparer;
            private ListSortDirection sortDirection;
            private string propertyName;
            private PropertyInfo property;

            public DataGridSortComparer(IComparer comparer, ListSortDirection sortDirection, string propertyName)
            {
                this.comparer      = comparer;
                this.sortDirection = sortDirection;
                this.propertyName  = propertyName;
            }

            public int Compare(object x, object y)
            {
                // The PropertyInfo comes from the first item compared and is reused for every
                // later pair, so all rows are expected to share that type; each ApplySort makes a
                // new comparer with an empty cache.
                PropertyInfo prop = this.property ??= x.GetType().GetProperty(this.propertyName);
                object valueX = prop.GetValue(x);
                object valueY = prop.GetValue(y);
                int result = this.comparer.Compare(valueX, valueY);
                if (this.sortDirection == ListSortDirection.Descending)
                    result = -result;
                return result;
            }
        }
    }
}
