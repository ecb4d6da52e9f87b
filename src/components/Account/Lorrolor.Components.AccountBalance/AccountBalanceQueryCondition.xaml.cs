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
    }
}
