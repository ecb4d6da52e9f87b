using System.Windows;
using System.Windows.Controls;
using Lorrolor.Controls.Data;
using System.Runtime.CompilerServices;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// AccountBalanceQueryCondition.xaml 的交互逻辑
    /// </summary>
    public partial class AccountBalanceQueryCondition : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountBalanceQueryCondition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 选中的查询方式写入视图模型
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (DataContext is AccountBalanceQueryConditionViewModel viewModel)
            {
                viewModel.RadioButtonType = (string)((RadioButton)sender).Tag;
            }
        }
    }
}
