using System;
using System.Collections.Generic;
using Xunit;

namespace Lorrolor.Components.AccountBalance.Tests
{
    public class QueryConditionTests
    {
        private static Dictionary<string, object> Apply(AccountBalanceQueryConditionViewModel viewModel)
        {
            Dictionary<string, object> applied = null;
            viewModel.Applied += (sender, e) => applied = (Dictionary<string, object>)sender;
            viewModel.ApplyCommand.Execute(null);
            return applied;
        }

        [Fact]
        public void SingleDateQueriesFromTheFirstOfItsMonth()
        {
            var viewModel = new AccountBalanceQueryConditionViewModel { BookId = 1 };
            Assert.True(viewModel.LoadData(new AccountBalanceService()));
            Assert.Equal(new DateTime(2025, 1, 2), viewModel.MinValue);
            Assert.Equal(new DateTime(2026, 11, 18), viewModel.MaxValue);

            viewModel.SingleDate = new DateTime(2026, 3, 17);
            var applied = Apply(viewModel);

            Assert.Equal("20260301", applied["start_date"]);
            Assert.Equal("20260317", applied["end_date"]);
            Assert.Equal("", applied["account_code"]);
        }
    }
}
