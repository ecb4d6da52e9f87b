/*
 * Checks AccountBalanceQueryConditionViewModel. LoadData reads the book's first and last voucher
 * dates as bounds, and ApplyCommand turns the chosen date mode into the query dictionary raised
 * through Applied. RadioButtonType picks one of three modes: a single date, a date range or whole
 * accounting months. Invalid input raises no Applied and shows a message through the recording
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrolor.Models;
using Xunit;

namespace Lorrolor.Components.AccountBalance.Tests
{
    /// <summary>The query dialog's view model; book 1 has vouchers from 20240305 to 20250701, book 3 none.</summary>
    public class QueryConditionTests
    {
        /// <summary>
        /// Sets the bounds 20240305 to 20250701 that limit the dates built below.
        /// </summary>
        private static AccountBalanceQueryConditionViewModel Loaded()
        {
            var viewModel = new AccountBalanceQueryConditionViewModel { BookId = 1 };
            Assert.True(viewModel.LoadData(new AccountBalanceService()));
            return viewModel;
        }

        /// <summary>
        /// Applied passes the query dictionary as its sender. The helper returns null when
        /// validation stops the command before Applied is raised.
        /// </summary>
        private static Dictionary<string, object> Apply(AccountBalanceQueryConditionViewModel viewModel)
        {
            Dictionary<string, object> applied = null;
            viewModel.Applied += (sender, e) => applied = (Dictionary<string, object>)sender;
            viewModel.ApplyCommand.Execute(null);
            return applied;
        }

        private static (object, object) Dates(Dictionary<string, object> applied)
        {
            return (applied["start_date"], applied["end_date"]);
        }

        [Fact]
        public void LoadDataTakesThePeriodBoundsFromTheBook()
        {
            // Both dates lie outside the book's bounds. After LoadData, the single date becomes
            // the first voucher date and the range end becomes the last.
            var viewModel = new AccountBalanceQueryConditionViewModel { BookId = 1, SingleDate = new DateTime(2030, 1, 1), RangeEndDate = new DateTime(2023, 1, 1) };

            Assert.True(viewModel.LoadData(new AccountBalanceService()));

            Assert.Equal(new DateTime(2024, 3, 5), viewModel.MinValue);
            Assert.Equal(new DateTime(2025, 7, 1), viewModel.MaxValue);
            // One entry for each calendar year between the bounds.
            Assert.Equal(new[] { "2024", "2025" }, viewModel.AccountRangeBeginYearList.Select(i => i.Value));
            Assert.Equal(viewModel.MinValue, viewModel.SingleDate);
            Assert.Equal(viewModel.MaxValue, viewModel.RangeEndDate);
        }

        [Fact]
        public void LoadDataRefusesABookWithoutVouchers()
        {
            // Messages is static and shared by all tests, so it is emptied first.
            TestHost.Messages.Shown.Clear();

            Assert.False(new AccountBalanceQueryConditionViewModel { BookId = 3 }.LoadData(new AccountBalanceService()));

            // Each recorded text is the caption, a colon and the message.
            Assert.Equal(new[] { "提示: 当前账簿不存在会计区间，请联系管理员核实是否已启用账簿!" }, TestHost.Messages.Shown);
        }

        [Fact]
        public void SingleDateQueriesFromTheFirstOfItsMonthButNotBeforeTheFirstVoucher()
        {
            var viewModel = Loaded();

            viewModel.SingleDate = new DateTime(2025, 6, 17);
            var applied = Apply(viewModel);
            // The start is the first of the date's month, and the end is the date itself.
            Assert.Equal(("20250601", "20250617"), Dates(applied));
            Assert.Equal("", applied["account_code"]);
            // date_type records the chosen radio button; account_period is added only in scheme
            // mode.
            Assert.Equal("radioButtonType1", applied["date_type"]);
            Assert.False(applied.ContainsKey("account_period"));

            viewModel.SingleDate = new DateTime(2024, 3, 20);
            // 1 March 2024 lies before the first voucher on 5 March, so the start moves up to
            // 20240305.
            Assert.Equal(("20240305", "20240320"), Dates(Apply(viewModel)));
        }

        [Fact]
        public void RangeQueriesItsDatesAndRefusesAStartAfterItsEnd()
        {
            var viewModel = Loaded();
            viewModel.RadioButtonType = "radioButtonType2";
            viewModel.RangeStartDate = new DateTime(2024, 8, 20);
            viewModel.RangeEndDate = new DateTime(2025, 3, 1);
            // In range mode, both dates are passed as they are.
            Assert.Equal(("20240820", "20250301"), Dates(Apply(viewModel)));

            TestHost.Messages.Shown.Clear();
            // The start is now one day after the end: Applied is not raised, and only the message
            // is shown.
            viewModel.RangeStartDate = new DateTime(2025, 3, 2);
            Assert.Null(Apply(viewModel));
            Assert.Equal(new[] { "提示: 开始日期不能大于结束日期" }, TestHost.Messages.Shown);
        }

        [Fact]
        public void AccountingPeriodQueriesWholeMonthsWithinTheBookBounds()
        {
            var viewModel = Loaded();
            viewModel.RadioButtonType = "radioButtonType3";
            viewModel.AccountRangeBeginYear = viewModel.AccountRangeBeginYearList.First();
            viewModel.AccountRangeEndYear = viewModel.AccountRangeEndYearList.Last();

            // Begin months for 2024 start at March, the first voucher's month; end months for 2025
            // stop at July, the last voucher's month.
            Assert.Equal(new[] { "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" }, viewModel.AccountRangeBeginMonthList.Select(i => i.Value));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, viewModel.AccountRangeEndMonthList.Select(i => i.Value));

            viewModel.AccountRangeBeginMonth = viewModel.AccountRangeBeginMonthList[1];
            viewModel.AccountRangeEndMonth = viewModel.AccountRangeEndMonthList[1];
            // April 2024 to February 2025 gives the first of April and the last day of February,
            // the 28th in 2025.
            Assert.Equal(("20240401", "20250228"), Dates(Apply(viewModel)));

            viewModel.AccountRangeBeginMonth = viewModel.AccountRangeBeginMonthList.First();
            viewModel.AccountRangeEndMonth = viewModel.AccountRangeEndMonthList.Last();
            // The outermost months are cut to the bounds: 20240305 rather than the 1st, and
            // 20250701 rather than the 31st.
            Assert.Equal(("20240305", "20250701"), Dates(Apply(viewModel)));
        }

        [Fact]
        public void ATypedSubjectIsExpandedToItsLeafAccounts()
        {
            var viewModel = Loaded();
            viewModel.AccountSubject = "1002,2202";

            // 1002 is replaced by its leaf accounts, leaving out 100202, which has children; 2202
            // is a leaf and stays. Each code is quoted, and the codes are joined by commas.
            Assert.Equal("'100201','10020201','10020202','2202'", Apply(viewModel)["account_code"]);
        }

        [Fact]
        public void ComposeModeAddsTheAccountPeriods()
        {
            var periods = new List<AccountPeriod> { new AccountPeriod { min_date = "20240305", max_date = "20250701" } };
            // There is no LoadData call here. In scheme mode, the given periods list is passed on
            // as the same instance.
            var viewModel = new AccountBalanceQueryConditionViewModel { IsCompose = true, AccountPeriods = periods, SingleDate = new DateTime(2025, 6, 17) };

            Assert.Same(periods, Apply(viewModel)["account_period"]);
        }
    }
}
