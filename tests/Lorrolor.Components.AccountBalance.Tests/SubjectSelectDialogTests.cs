using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Lorrolor.Components.AccountBalance.Tests
{
    public class SubjectSelectDialogTests
    {
        [Fact]
        public void LoadDataBuildsTheBookTreeWithTheGivenCodesCheckedAndApplyGivesThemBack()
        {
            var viewModel = new AccountSubjectSelectDialogViewModel { BookId = 1 };

            viewModel.LoadData("100202,2202", new AccountBalanceService());
            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsBusy, TimeSpan.FromSeconds(10)));

            // Roots in first-leaf order (成本类 has no account, so it is a leaf itself); the ancestors of both codes are expanded.
            var tree = viewModel.TreeSource;
            Assert.Equal(new[] { "4", "1", "1002", "100201", "100202", "1405", "2", "2202", "3", "6" },
                tree.VisibleItems.Cast<AccountSubjectViewModel>().Select(s => s.AccountCode));
            var selected = Assert.IsType<AccountSubjectViewModel>(tree.SelectedItem);
            Assert.Equal("100202", selected.AccountCode);
            Assert.Equal(new[] { "100202", "2202" }, viewModel._accountSubjectViewModelList.Where(s => s.IsChecked).Select(s => s.AccountCode));

            object applied = null;
            viewModel.Applied += (sender, e) => applied = sender;
            viewModel._accountSubjectViewModelList.Single(s => s.AccountCode == "3001").IsChecked = true;
            viewModel.ApplyCommand.Execute(null);
            Assert.Equal("100202,2202,3001", applied);
        }
    }
}
