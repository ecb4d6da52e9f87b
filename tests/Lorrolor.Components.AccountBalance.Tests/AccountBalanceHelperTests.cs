/*
 * Checks the static helpers behind the balance grid and report: which zero rows are hidden, which
 * spreadsheet columns the column choices hide, which choices stay unchecked, and how
 * LoadReportData turns a balance query into sheet data. The choices are SelectItems built from
 * AccountBalanceColumnEnum and matched by the member name in Data. The report test runs the
 * service's balance query on book 1 and writes the result into a range that the report metadata
 * describes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrolor.Controls.Report;
using Lorrolor.Controls.Report.Internals;
using Lorrolor.Models;
using Lorrolor.Utils;
using Xunit;

namespace Lorrolor.Components.AccountBalance.Tests
{
    public class AccountBalanceHelperTests
    {
        /// <summary>
        /// Keeps the enum's declaration order, not the order of the names. A name that matches no
        /// member adds nothing, such as the empty string left by splitting "QuantityColumn,".
        /// </summary>
        private static List<SelectItem> Items(params string[] names)
        {
            return SelectItemHelper.ToSelectItem<AccountBalanceColumnEnum>().Where(i => names.Contains((string)i.Data)).ToList();
        }

        private static AccountBalanceTreeGridViewModel Row(string code, decimal periodEnd, decimal debit, decimal credit)
        {
            return new AccountBalanceTreeGridViewModel { Accountelement_Code = code, Period_End_Balance = periodEnd, Cur_Period_Debit_Balance = debit, Cur_Period_Credit_Balance = credit };
        }

        [Theory]
        [InlineData("", "none,balanceOnlyZero,movementOnlyZero")]
        [InlineData("BalanceZeroRow", "none,movementOnlyZero")]
        [InlineData("OpenAmountZeroRow", "none,balanceOnlyZero")]
        [InlineData("BalanceZeroRow,OpenAmountZeroRow", "")]
        public void ZeroRowsAreHiddenUnlessTheirKindIsShown(string shown, string hidden)
        {
            // A row is balance-zero when Period_End_Balance is 0, and movement-zero when its
            // period debit and credit are both 0. Each kind is hidden unless its choice is shown,
            // so "none" needs both choices to stay. "both" has a credit of only 0.01, which
            // already counts as movement. The blank model never appears among the hidden codes.
            var rows = new List<AccountBalanceTreeGridViewModel>
            {
                Row("none", 0m, 0m, 0m), Row("balanceOnlyZero", 0m, 500m, 500m), Row("movementOnlyZero", 800m, 0m, 0m),
                Row("both", 800m, 0m, 0.01m), new AccountBalanceTreeGridViewModel(),
            };
            var filtered = new List<string>();

            // filtered starts empty and gets the codes of the hidden rows. The assertion sorts
            // both sides, so their order is not checked.
            AccountBalanceHelper.SetFaTreeGridRowVisible(Items(("QuantityColumn," + shown).Split(',')), rows, ref filtered);

            Assert.Equal(hidden.Split(',', System.StringSplitOptions.RemoveEmptyEntries).OrderBy(c => c), filtered.OrderBy(c => c));
        }

        [Fact]
        public void HiddenColumnsAreTheOneBasedNumbersOfTheColumnLettersSkippingZeroRowChoices()
        {
            // Letters are read as one-based column numbers: B is 2, and AH is 1×26 + 8 = 34. The
            // empty string adds nothing. The two column choices give 3–6 and 29–32, the zero-row
            // choices give no column, and the numbers keep the order of the list.
            var choices = new List<object>(Items("YearBalanceColumn", "BalanceZeroRow", "PeriodEndBalanceColumn", "OpenAmountZeroRow")) { "B", "AH", "" };

            Assert.Equal(new[] { 3, 4, 5, 6, 29, 30, 31, 32, 2, 34 }, AccountBalanceHelper.GetHiddenColumns(choices));
        }

        [Fact]
        public void NotCheckedListIsTheSourceLessTheCheckedItems()
        {
            var source = SelectItemHelper.ToSelectItem<AccountBalanceColumnEnum>();
            var checkedItems = Items("QuantityColumn", "OriColumn", "YearBalanceColumn", "PeriodBeginBalanceColumn", "PeriodEndBalanceColumn",
                "AccPeriodDebiBalanceColumn", "AccYearDebiBalanceColumn", "AccBalanceColumn");
            var expected = new[] { "BalanceZeroRow", "OpenAmountZeroRow" };

            // A typed SelectItem list and a list of objects holding the same items give the same
            // result, in source order.
            Assert.Equal(expected, AccountBalanceHelper.GetNotCheckedList(source, checkedItems).Cast<SelectItem>().Select(i => i.Data));
            Assert.Equal(expected, AccountBalanceHelper.GetNotCheckedList(source, checkedItems.Cast<object>().ToList()).Cast<SelectItem>().Select(i => i.Data));
            // With null, the source instance itself comes back; with an empty list, all ten
            // members remain.
            Assert.Same(source, AccountBalanceHelper.GetNotCheckedList(source, null));
            Assert.Equal(10, AccountBalanceHelper.GetNotCheckedList(source, new List<SelectItem>()).Cast<object>().Count());
        }

        [Fact]
        public void LoadReportDataFillsTheRangeWithTheBalanceRows()
        {
            var metaData = new LorrolorReportMetaData();
            // The range's group g1 maps the name "balance" to a data service whose ServiceName
            // selects the balance query.
            metaData.DataServiceGroups.Add(new DataServiceGroup { Name = "g1", DataServiceMaps = { new DataServiceMap { DataServiceMapName = "balance", MetaDataServerId = "alnonex.fa6.report.platform" } } });
            metaData.DataServices.Add(new DataService { Name = "balance", ServiceName = "dat_account_subject_balance" });
            metaData.RangeElements.Add(new RangeElement
            {
                DataServiceGroup = "g1", Row = 4, RowSpan = 2, Column = 1, ColumnSpan = 2,
                Elements = { new DataElement { DataItemKey = "accountelement_code", Column = 1 }, new DataElement { DataItemKey = "period_end_balance", Column = 2 } },
            });
            // Account codes are quoted and comma-separated, as the query dialog builds them; the
            // dates are yyyyMMdd.
            var query = new Dictionary<string, object> { { "start_date", "20250301" }, { "end_date", "20250630" }, { "account_code", "'140501','2202'" }, { "book_id", "1" } };
            var groupRanges = new List<object>();
            // Asks for a blank row before the row whose first column holds 2202.
            var insertRows = new List<InsertRowModel> { new InsertRowModel { Column = 1, MatchValue = "2202", InsertBefore = true } };

            var sheet = AccountBalanceHelper.LoadReportData(query, groupRanges, metaData, insertRows).Single();

            // Data starts at row 5, one below the range's Row of 4. The four rows are the parent
            // 1405 added above 140501, then 140501, the inserted blank row and 2202, with amounts
            // written to two decimals.
            Assert.Equal((1, 5, 1), (sheet.Sheet, sheet.Row, sheet.Column));
            Assert.Equal(new[] { "1405|18000.00", "140501|18000.00", "|", "2202|15000.00" },
                sheet.Data.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
            // The recorded range starts at the first data row, spans the four written rows and
            // keeps the two element columns.
            var range = Assert.IsType<GroupRange>(Assert.Single(groupRanges));
            Assert.Equal((5, 4, 1, 2), (range.row, range.row_span, range.column, range.column_span));
        }
    }
}
