// Stand-in for the Lorrolor platform: the controls (plug-in base, tree grid, multi-select box) and report helpers of Lorrolor.Controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Lorrolor.Controls.Data;
using Lorrolor.HsReport;
using Lorrolor.Models;

namespace Lorrolor.Controls
{
    /// <summary>Base of the platform's plug-ins; the host calls Close when it closes the plug-in.</summary>
    public class FaPlugin : UserControl
    {
        public void Close()
        {
            OnPluginClosed(new RoutedEventArgs());
        }

        protected virtual void OnPluginClosed(RoutedEventArgs e)
        {
            DataContext = null;
        }
    }

    /// <summary>A data grid showing the visible rows of a TreeGridViewModel, with the selection kept in step both ways.</summary>
    public class FaTreeGrid : DataGrid
    {
        public static readonly DependencyProperty TreeSourceProperty = DependencyProperty.Register(
            nameof(TreeSource), typeof(TreeGridViewModel), typeof(FaTreeGrid), new PropertyMetadata(null, OnTreeSourceChanged));

        private bool syncing;

        public FaTreeGrid()
        {
            AutoGenerateColumns = false;
            IsReadOnly = true;
        }

        public TreeGridViewModel TreeSource
        {
            get { return (TreeGridViewModel)GetValue(TreeSourceProperty); }
            set { SetValue(TreeSourceProperty, value); }
        }

        /// <summary>The rendered rows of the platform's renderer; empty here.</summary>
        public IList<IRow> Rows { get; } = new List<IRow>();

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!syncing && TreeSource != null)
            {
                TreeSource.SelectedItem = SelectedItem;
            }
        }

        private static void OnTreeSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (FaTreeGrid)d;
            if (e.OldValue is TreeGridViewModel oldSource)
            {
                oldSource.PropertyChanged -= grid.TreeSource_PropertyChanged;
            }
            if (e.NewValue is TreeGridViewModel newSource)
            {
                newSource.PropertyChanged += grid.TreeSource_PropertyChanged;
            }
            grid.ShowRows();
        }

        private void TreeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => TreeSource_PropertyChanged(sender, e)));
                return;
            }
            if (e.PropertyName == nameof(TreeGridViewModel.VisibleItems))
            {
                ShowRows();
            }
            else if (e.PropertyName == nameof(TreeGridViewModel.SelectedItem))
            {
                ShowSelection();
            }
        }

        private void ShowRows()
        {
            syncing = true;
            try
            {
                ItemsSource = TreeSource?.VisibleItems;
            }
            finally
            {
                syncing = false;
            }
            ShowSelection();
        }

        private void ShowSelection()
        {
            object item = TreeSource?.SelectedItem;
            syncing = true;
            try
            {
                SelectedItem = item != null && Items.Contains(item) ? item : null;
            }
            finally
            {
                syncing = false;
            }
        }
    }

    public class FaTreeGridHeaderColumn : DataGridTextColumn
    {
    }

    public class FaTreeGridTextColumn : DataGridTextColumn
    {
    }

    /// <summary>
    /// A drop-down of SelectItems shown as check boxes. CheckedItems (two-way) holds the ticked items:
    /// setting it ticks those items; ticking or unticking a box adds or removes the item in that collection.
    /// </summary>
    public class FaCheckComboBox : ComboBox
    {
        public static readonly DependencyProperty CheckedItemsProperty = DependencyProperty.Register(
            nameof(CheckedItems), typeof(ObservableCollection<SelectItem>), typeof(FaCheckComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCheckedItemsChanged));

        private readonly List<SelectItem> watchedItems = new List<SelectItem>();
        private bool syncing;

        public FaCheckComboBox()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding(nameof(SelectItem.Text)));
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(SelectItem.IsChecked)) { Mode = BindingMode.TwoWay });
            ItemTemplate = new DataTemplate { VisualTree = checkBox };
            IsEditable = true;
            IsReadOnly = true;
            IsTextSearchEnabled = false;
        }

        public ObservableCollection<SelectItem> CheckedItems
        {
            get { return (ObservableCollection<SelectItem>)GetValue(CheckedItemsProperty); }
            set { SetValue(CheckedItemsProperty, value); }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            watchedItems.ForEach(item => item.PropertyChanged -= Item_PropertyChanged);
            watchedItems.Clear();
            if (newValue != null)
            {
                watchedItems.AddRange(newValue.OfType<SelectItem>());
            }
            watchedItems.ForEach(item => item.PropertyChanged += Item_PropertyChanged);
            MarkCheckedItems();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is SelectItem item)
            {
                SelectedIndex = -1;
                item.IsChecked = !item.IsChecked;
            }
            ShowText();
        }

        private static void OnCheckedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (FaCheckComboBox)d;
            if (e.OldValue is ObservableCollection<SelectItem> oldItems)
            {
                oldItems.CollectionChanged -= box.CheckedItems_CollectionChanged;
            }
            if (e.NewValue is ObservableCollection<SelectItem> newItems)
            {
                newItems.CollectionChanged += box.CheckedItems_CollectionChanged;
            }
            box.MarkCheckedItems();
        }

        private void CheckedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!syncing)
            {
                MarkCheckedItems();
            }
        }

        private void MarkCheckedItems()
        {
            if (CheckedItems != null)
            {
                syncing = true;
                try
                {
                    watchedItems.ForEach(item => item.IsChecked = CheckedItems.Contains(item));
                }
                finally
                {
                    syncing = false;
                }
            }
            ShowText();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (syncing || e.PropertyName != nameof(SelectItem.IsChecked))
            {
                return;
            }
            var item = (SelectItem)sender;
            syncing = true;
            try
            {
                if (CheckedItems == null)
                {
                    SetCurrentValue(CheckedItemsProperty, new ObservableCollection<SelectItem>());
                }
                if (item.IsChecked && !CheckedItems.Contains(item))
                {
                    CheckedItems.Add(item);
                }
                else if (!item.IsChecked)
                {
                    CheckedItems.Remove(item);
                }
            }
            finally
            {
                syncing = false;
            }
            ShowText();
        }

        private void ShowText()
        {
            Text = string.Join(",", watchedItems.Where(item => item.IsChecked).Select(item => item.Text));
        }
    }

    /// <summary>The platform's spreadsheet report control.</summary>
    public interface ILorrolorReport
    {
        void BeginUpdate();

        void EndUpdate();

        void SetColumnHide(int column, bool hide);

        object GetCellValue(int row, int column);
    }

    public static class ReportHelper
    {
        /// <summary>Excel column letters to a 0-based column index ("A" = 0, "Z" = 25, "AA" = 26).</summary>
        public static int ToColumn(string letters)
        {
            int number = 0;
            foreach (char c in letters.Trim().ToUpperInvariant())
            {
                number = number * 26 + (c - 'A' + 1);
            }
            return number - 1;
        }

        public static List<T> ToList<T>(IEnumerable<T> source)
        {
            return source == null ? new List<T>() : new List<T>(source);
        }

        /// <summary>The name of the default printer, null when there is none.</summary>
        public static object PrinterIsInstalled()
        {
            try
            {
                return System.Printing.LocalPrintServer.GetDefaultPrintQueue()?.FullName;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>Captions of the platform's language resources (the export's column names and group headers).</summary>
    public static class LorrolorLanguage
    {
        public static readonly string Base_SubjectCode = "科目编码";
        public static readonly string Base_SubjectName = "科目名称";
        public static readonly string IsectExpenseReimburseInfo_NcDir = "年初方向";
        public static readonly string IsectExpenseReimburseInfo_QcDir = "期初方向";
        public static readonly string IsectExpenseReimburseInfo_QmDir = "期末方向";
        public static readonly string Base_YearBeginBalance = "年初余额";
        public static readonly string Base_YearBeginQuantity = "年初数量";
        public static readonly string Base_YearBeginOriBalance = "年初原币";
        public static readonly string Base_PeriodBeginBalance = "期初余额";
        public static readonly string Base_PeriodBeginQuantity = "期初数量";
        public static readonly string Base_PeriodBeginOriBalance = "期初原币";
        public static readonly string Base_CurPeriodDebitBalance = "本期借方";
        public static readonly string Base_CurPeriodDebitQuantity = "本期借方数量";
        public static readonly string Base_CurPeriodDebitOriBalance = "本期借方原币";
        public static readonly string Base_CurPeriodCreditBalance = "本期贷方";
        public static readonly string Base_CurPeriodCreditQuantity = "本期贷方数量";
        public static readonly string Base_CurPeriodCreditOriBalance = "本期贷方原币";
        public static readonly string Base_AccYearDebitBalance = "本年借方";
        public static readonly string Base_AccYearDebitQuantity = "本年借方数量";
        public static readonly string Base_AccYearDebitOriBalance = "本年借方原币";
        public static readonly string Base_AccYearCreditBalance = "本年贷方";
        public static readonly string Base_AccYearCreditQuantity = "本年贷方数量";
        public static readonly string Base_AccYearCreditOriBalance = "本年贷方原币";
        public static readonly string Base_AccDebitBalance = "累计借方";
        public static readonly string Base_AccDebitQuantity = "累计借方数量";
        public static readonly string Base_AccDebitOriBalance = "累计借方原币";
        public static readonly string Base_AccCreditBalance = "累计贷方";
        public static readonly string Base_AccCreditQuantity = "累计贷方数量";
        public static readonly string Base_AccCreditOriBalance = "累计贷方原币";
        public static readonly string Base_PeriodEndBalance = "期末余额";
        public static readonly string Base_PeriodEndQuantity = "期末数量";
        public static readonly string Base_PeriodEndOriBalance = "期末原币";
        public static readonly string Base_OriginalCurrency = "币种";
        public static readonly string Year_Begin_Balance = "年初";
        public static readonly string Period_Begin_Balance = "期初";
        public static readonly string Cur_Period_Balance = "本期发生额";
        public static readonly string Base_CurPeriodCredit = "本期贷方发生额";
        public static readonly string Acc_Year_Balance = "本年累计发生额";
        public static readonly string Base_AccYearCredit = "本年累计贷方";
        public static readonly string Base_AccBalance = "累计发生额";
        public static readonly string Base_AccCredit = "累计贷方发生额";
        public static readonly string Period_End_Balance = "期末";
    }
}
