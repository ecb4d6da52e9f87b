using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 科目余额表明细账查询
    /// </summary>
    public partial class AccountBalanceDetailDialog : UserControl
    {
        /// <summary>
        /// 分析明细账视图数据视图模型
        /// </summary>
        private AccountBalanceDetailViewModel _viewModel;

        /// <summary>
        /// 初始化 <see cref="T:System.Windows.Controls.UserControl"/> 类的新实例。
        /// </summary>
        public AccountBalanceDetailDialog()
        {
            InitializeComponent();
            // Unsubscribing first keeps exactly one subscription, so each DataContext change runs
            // the handler once.
            DataContextChanged -= AccountBalanceDetailDialog_DataContextChanged;
            DataContextChanged += AccountBalanceDetailDialog_DataContextChanged;
        }

        /// <summary>
        /// Handles the DataContextChanged event of the AccountBalanceDetailDialog control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void AccountBalanceDetailDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type leaves _viewModel null, and double-clicks then do
            // nothing until a matching view model is set.
            _viewModel = DataContext as AccountBalanceDetailViewModel;
            // Every newly assigned view model is handed the grid, so replacing the DataContext
            // re-runs this setup.
            _viewModel?.InitLogic(DataGrid);
        }

        /// <summary>
        /// 切换角色事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Logic_DisposeControl(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 表格滚动事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.ScrollChangedEventArgs" /> instance containing the event data.</param>
        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged also fires for vertical scrolling and resizing; only horizontal
            // movement needs to reach the header.
            if (e.HorizontalChange == 0)
            {
                return;
            }
            // Keeps the separate header scroll viewer aligned with the grid's columns.
            HeadScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the DataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _viewModel?.CellDoubleClick();
        }
    }
}
