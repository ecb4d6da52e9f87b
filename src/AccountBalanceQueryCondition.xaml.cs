/*
 * Keeps three radio buttons and the view model's RadioButtonType string in step both ways:
 * checking a button copies its Tag into the view model, and a newly assigned view model checks
 * whichever button's Tag equals its stored value.
 */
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
                // The cast throws if the Tag is not a string, and a DataContext of another type
                // leaves the choice unrecorded.
                viewModel.RadioButtonType = (string)((RadioButton)sender).Tag;
            }
        }

        /// <summary>
        /// 视图模型到来时选中它所记的查询方式
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is AccountBalanceQueryConditionViewModel viewModel)
            {
                foreach (var radioButton in new[] { single, range, account })
                {
                    // A button is checked only when its Tag equals the stored value, so with no
                    // match all three end unchecked.
                    radioButton.IsChecked = Equals(radioButton.Tag, viewModel.RadioButtonType);
                }
            }
        }
    }
}
