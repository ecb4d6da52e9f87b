/*
 * Checks AccountSubjectSelectDialogViewModel. LoadData fills the subject tree in the background
 * and clears IsBusy when done, and ApplyCommand raises Applied with the checked codes as one
 * comma-separated string.
 */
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
            // Waits up to ten seconds for the background load; the test fails if IsBusy stays set.
            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsBusy, TimeSpan.FromSeconds(10)));

            // ByName: parent nodes first, by the shown name (所 < 损 < 负 < 资 ordinal; accounts show "code  name"), then the
            // leaves (成本类 has no account, so it is a leaf itself); the ancestors of both codes are expanded.
            var tree = viewModel.TreeSource;
            // The sub-accounts of 100202 do not show, because that node is not expanded.
            Assert.Equal(new[] { "3", "6", "2", "2202", "1", "1002", "100202", "100201", "1405", "4" },
                tree.VisibleItems.Cast<AccountSubjectViewModel>().Select(s => s.AccountCode));
            var selected = Assert.IsType<AccountSubjectViewModel>(tree.SelectedItem);
            // The test expects 100202 to be the selected item.
            Assert.Equal("100202", selected.AccountCode);
            Assert.Equal(new[] { "100202", "2202" }, viewModel._accountSubjectViewModelList.Where(s => s.IsChecked).Select(s => s.AccountCode));

            object applied = null;
            viewModel.Applied += (sender, e) => applied = sender;
            viewModel._accountSubjectViewModelList.Single(s => s.AccountCode == "3001").IsChecked = true;
            viewModel.ApplyCommand.Execute(null);
            // Codes come back joined by commas, with the newly checked 3001 after the two loaded
            // ones.
            Assert.Equal("100202,2202,3001", applied);
        }

        [Fact]
        public void ApplyAfterAFailedLoadGivesNoCodes()
        {
            var viewModel = new AccountSubjectSelectDialogViewModel();
            typeof(AccountSubjectSelectDialogViewModel).GetProperty("IsCompose").SetValue(viewModel, true); // the scheme's books are not given

            viewModel.LoadData("2202", new AccountBalanceService());
            // A failed load still clears IsBusy.
            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsBusy, TimeSpan.FromSeconds(10)));
            Assert.Contains(TestHost.Messages.Shown, m => m.Contains("数据加载不成功"));

            object applied = null;
            viewModel.Applied += (sender, e) => applied = sender;
            viewModel.ApplyCommand.Execute(null);
            // With nothing loaded, Applied still fires, with an empty string rather than null.
            Assert.Equal("", applied);
        }
    }
}
