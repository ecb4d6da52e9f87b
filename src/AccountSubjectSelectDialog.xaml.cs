/*
 * Hands the dialog's FaTreeGrid element to its view model each time the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using Lorrolor.Controls.Data;
using System.Runtime.CompilerServices;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// AccountSubjectSelectDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AccountSubjectSelectDialog : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountSubjectSelectDialog()
        {
            InitializeComponent();

            // Removing the handler before adding it keeps it attached at most once.
            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(AccountSubjectSelectDialog_DataContextChanged);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(AccountSubjectSelectDialog_DataContextChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AccountSubjectSelectDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This reads the current DataContext rather than e.NewValue. It does nothing when that
            // is null or of another type, so a replaced view model keeps its old grid reference.
            var viewmodel = this.DataContext as AccountSubjectSelectDialogViewModel;
            if (viewmodel != null)
            {
                viewmodel.FaTreeGrid = FaTreeGrid;
            }
        }
    }
}
