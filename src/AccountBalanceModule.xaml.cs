using Lorrolor.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 科目余额表查询
    /// </summary>
    public partial class AccountBalanceModule : FaPlugin
    {
        /// <summary> viewmodel </summary>
        private AccountBalanceMainTreeGridViewModel _viewModel;

        /// <summary>
        /// 科目余额表查询
        /// </summary>
        public AccountBalanceModule()
        {
            InitializeComponent();
            // The view model takes the grid and header grid directly, so it must be created after
            // InitializeComponent has built them.
            _viewModel = new AccountBalanceMainTreeGridViewModel(FaTreeGrid, headerGrid);
            DataContext = _viewModel;
        }

        /// <summary>
        /// 模块关闭
        /// </summary>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        protected override void OnPluginClosed(RoutedEventArgs e)
        {
            base.OnPluginClosed(e);
        }

        /// <summary>
        /// 表格滚动事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.ScrollChangedEventArgs" /> instance containing the event data.</param>
        private void FaTreeGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Unlike the detail dialog, this runs on every scroll change, including vertical-only
            // ones, and simply reapplies the current horizontal offset.
            HeadScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the FaTreeGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void FaTreeGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _viewModel?.FaTreeGrid_MouseDoubleClick();
        }

        /// <summary>
        /// 拖动标题分割控件
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragDeltaEventArgs"/> instance containing the event data.</param>
        private void GridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Each splitter's Tag links it to its header border and column; a splitter without a
            // Tag throws here.
            string tag = ((GridSplitter)sender).Tag.ToString();
            string bdname = $"bd_{tag}";
            double w = 0;

            // If no border matches, the width starts at 0 and the new width is only the drag
            // delta.
            if (HeadScrollViewer.FindName(bdname) is Border bd)
            {
                w = bd.Width;
            }
            // For example, a 120-wide border dragged 15 to the right gives 135.
            double newWidth = w + e.HorizontalChange;

            string fhcName = $"fhc_{tag}";
            // The column may be a header column or a text column; if it is neither, the drag
            // leaves the grid unchanged.
            if (FaTreeGrid.FindName(fhcName) is FaTreeGridHeaderColumn fhcCol)
            {
                fhcCol.Width = new DataGridLength(newWidth);
            }
            else if (FaTreeGrid.FindName(fhcName) is FaTreeGridTextColumn tc)
            {
                tc.Width = new DataGridLength(newWidth);
            }
        }
    }
}
