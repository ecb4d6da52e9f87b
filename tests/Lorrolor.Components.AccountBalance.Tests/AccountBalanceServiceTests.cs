/*
 * Checks AccountBalanceService's queries on the tests' ledger: the balance tree of one book, the
 * chart of subjects with chosen codes checked, the voucher detail of an account with its running
 * balance, and the same queries over a scheme that combines books 1 and 2. Each test builds the
 * service's parameter dictionary itself, with dates as yyyyMMdd strings and book ids as strings.
 * The expected amounts follow from the hand-worked ledger figures in the summary.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrolor.Data.Cache;
using Lorrolor.Models;
using Xunit;

namespace Lorrolor.Components.AccountBalance.Tests
{
    /// <summary>
    /// AccountBalanceService → ServiceProxy → the FA6 server replacement, on the tests' ledger.xml.
    /// Book 1, 20250301..20250630 by hand (balances signed by the account's direction):
    ///   100201   year begin 100000−14000+20000 = 106000, period begin +12000 (0228) = 118000, credit 45000 (0301), end 73000 借
    ///   10020201 begin 14000 (USD 2000), debit 7000.50 (USD 1000, 0630), end 21000.50 (USD 3000); 20250701 lies after the end
    ///   140501   year begin 30000 (100), period begin 30000−12000 = 18000 (60), no movement, end 18000 (60)
    ///   2202 贷  begin 30000 贷, debit 45000 (0301), end −15000 = 15000 借
    ///   3001 贷  100000 贷 throughout; 6001 贷 year begin 20000 (20241231), credit 7000.50, end 27000.50 贷
    /// Book 2: 3001 50000 贷 since 20240402; on 20250410 140501 +9000 (30), paid 5000 from 100201 and 4000 owed on 2202;
    /// on 20250520 a red reversal of 7000.50 on 6001 against 100201.
    /// </summary>
    public class AccountBalanceServiceTests
    {
        /// <summary>
        /// One service instance serves every test. The tests run one at a time, because TestHost's
        /// assembly attribute turns off parallel test runs.
        /// </summary>
        private static readonly AccountBalanceService Service = new AccountBalanceService();

        /// <summary>
        /// An empty account_code asks for every account of the book, as the first test shows.
        /// </summary>
        private static List<AccountBalanceTreeGridViewModel> Query(string bookId, string start, string end, string accountCode = "")
        {
            return Service.Search_Account_Balance(new Dictionary<string, object>
            {
                { "start_date", start }, { "end_date", end }, { "account_code", accountCode }, { "book_id", bookId },
            });
        }

        /// <summary>
        /// Builds a fresh scheme on each read: code C01 over books 1 and 2, with the ids given
        /// comma-separated. Its name becomes the FundName of the scheme's account nodes.
        /// </summary>
        private static ComposeFullInfo Compose
        {
            get { return new ComposeFullInfo { compose_code = "C01", compose_name = "青松基金合并", book_ids = "1,2" }; }
        }

        /// <summary>
        /// The scheme's two books, read from the account book cache in the order of book_ids.
        /// </summary>
        private static AccountBook[] ComposeBooks
        {
            get { return new[] { CacheReader.AccountBook.Get("1"), CacheReader.AccountBook.Get("2") }; }
        }

        [Fact]
        public void QueryGivesTheBalanceTreeOfTheBook()
        {
            var rows = Query("1", "20250301", "20250630");

            // Rows come depth first, with each parent before its sub-accounts. The parents 1002,
            // 100202 and 1405 are rows of their own.
            Assert.Equal(new[] { "1002", "100201", "100202", "10020201", "10020202", "1405", "140501", "2202", "3001", "6001" },
                rows.Select(r => r.Accountelement_Code));
            // rows[3] is 10020201, three levels down: 1002, then 100202, then itself.
            var usd = rows[3];
            Assert.Equal(3, usd.Level_No);
            Assert.Same(rows[2], usd.Parent);
            Assert.Same(rows[0], usd.Parent.Parent);
            // Children holds only direct sub-accounts, so 10020201 is not listed under 1002.
            Assert.Equal(new[] { rows[1], rows[2] }, rows[0].Children);
            // A top-level account such as 2202 has no parent row here, unlike in the subject
            // chart, which puts it under category 2.
            Assert.Null(rows[7].Parent);
            Assert.Equal("美元户", usd.Accountelement_Name);
            Assert.Equal("USD", usd.Original_Currency);

            // The order is year begin, period begin, period debit and credit, year-to-date debit
            // and credit, cumulative debit and credit, and period end. The cumulative debit of
            // 21000.50 equals 14000 + 7000.50, while the year-to-date debit counts only the
            // 7000.50.
            Assert.Equal(new decimal?[] { 14000m, 14000m, 7000.50m, 0m, 7000.50m, 0m, 21000.50m, 0m, 21000.50m },
                new[] { usd.Year_Begin_Balance, usd.Period_Begin_Balance, usd.Cur_Period_Debit_Balance, usd.Cur_Period_Credit_Balance,
                    usd.Acc_Year_Debit_Balance, usd.Acc_Year_Credit_Balance, usd.Acc_Debit_Balance, usd.Acc_Credit_Balance, usd.Period_End_Balance });
            // The USD amounts follow the same pattern: 2000 + 1000 = 3000.
            Assert.Equal(new decimal?[] { 2000m, 2000m, 1000m, 0m, 1000m, 0m, 3000m, 0m, 3000m },
                new[] { usd.Year_Begin_Ori_Balance, usd.Period_Begin_Ori_Balance, usd.Cur_Period_Debit_Ori_Balance, usd.Cur_Period_Credit_Ori_Balance,
                    usd.Acc_Year_Debit_Ori_Balance, usd.Acc_Year_Credit_Ori_Balance, usd.Acc_Debit_Ori_Balance, usd.Acc_Credit_Ori_Balance, usd.Period_End_Ori_Balance });
            // All three direction fields read 借, since the balance stays on the debit side.
            Assert.Equal(new[] { "借", "借", "借" }, new[] { usd.Nc_Accountelement_Dir, usd.Qc_Accountelement_Dir, usd.Qm_Accountelement_Dir });

            var logs = rows[6];
            // Quantities of 140501: 100 at year begin less 40 credited earlier in the year leaves
            // 60. With no movement in the period, the end is still 60, the same as the cumulative
            // 100 − 40.
            Assert.Equal(new decimal?[] { 100m, 60m, 0m, 0m, 0m, 40m, 100m, 40m, 60m },
                new[] { logs.Year_Begin_Quantity, logs.Period_Begin_Quantity, logs.Cur_Period_Debit_Quantity, logs.Cur_Period_Credit_Quantity,
                    logs.Acc_Year_Debit_Quantity, logs.Acc_Year_Credit_Quantity, logs.Acc_Debit_Quantity, logs.Acc_Credit_Quantity, logs.Period_End_Quantity });
        }

        [Fact]
        public void SubjectsGiveTheChartUnderItsCategoriesWithTheGivenCodesChecked()
        {
            // The book id is an int here, and the second argument lists the codes to check.
            var subjects = Service.Get_ElementMessageByXml(1, new[] { "2202", "100202" }).ToDictionary(s => s.AccountCode);

            // Fifteen nodes, including the category nodes 1, 2, 3, 4 and 6. First-level accounts
            // hang under their category.
            Assert.Equal(15, subjects.Count);
            Assert.Equal(new[] { "1002", "1405" }, subjects["1"].Children.Select(c => c.AccountCode));
            Assert.Equal("负债类", subjects["2"].AccountName);
            Assert.Same(subjects["2"], subjects["2202"].Parent);
            Assert.Same(subjects["3"], subjects["3001"].Parent);
            Assert.Same(subjects["6"], subjects["6001"].Parent);
            // Category 4 is kept even though no account falls under it.
            Assert.Empty(subjects["4"].Children);
            Assert.Same(subjects["100202"], subjects["10020202"].Parent);
            // Account names carry the code and two spaces in front.
            Assert.Equal("10020202  欧元户", subjects["10020202"].AccountName);
            // Only the given codes are checked. 10020202, under the checked 100202, stays
            // unchecked.
            Assert.Equal(new[] { "100202", "2202" }, subjects.Values.Where(s => s.IsChecked).Select(s => s.AccountCode));

            // The scheme version takes the scheme code and its book ids, and gives the same
            // fifteen nodes.
            var composeSubjects = Service.Get_ElementMessageByXmlForCompose("C01", new[] { "1", "2" }, new[] { "2202" });
            Assert.Equal(15, composeSubjects.Count);
            Assert.Equal(new[] { "2202" }, composeSubjects.Where(s => s.IsChecked).Select(s => s.AccountCode));
        }

        [Fact]
        public void DetailDialogOpensWithoutDatesOrLastCodeFlag()
        {
            // The parameters carry only the book and the account, with no InBeginDate or
            // InEndDate.
            var viewModel = new AccountBalanceDetailViewModel(new Dictionary<string, object> { { "InBookId", "1" }, { "InAccountelementCode", "1002" } });

            Assert.False(viewModel.IsLastAccountCode);
            Assert.Null(viewModel.DateRange);
        }

        [Fact]
        public void DetailGivesTheOpeningAndTheLinesOfTheAccountAndItsSubAccountsWithRunningBalance()
        {
            // 1002 has sub-accounts, and the detail gathers their lines into one running balance
            // after an opening line.
            var lines = Service.Search_Account_Balance_Detail(new Dictionary<string, object>
            {
                { "InBookId", "1" }, { "InAccountelementCode", "1002" }, { "InBeginDate", "20250301" }, { "InEndDate", "20250630" },
            });

            // Opening: 100000 − 14000 + 14000 (USD 2000) + 20000 + 12000 = 132000 借.
            Assert.Equal(3, lines.Count);
            // The opening line is dated the first day of the range, with year, month and day as
            // unpadded strings.
            Assert.Equal(("期初余额", "2025", "3", "1"), (lines[0].Voucher_Abstract, lines[0].Fiscal_Year, lines[0].Fiscal_Month, lines[0].Day));
            Assert.Equal((132000m, 2000m, "借"), (lines[0].Standard_Balance.Value, lines[0].Original_Balance.Value, lines[0].Accountelement_Dir));

            // 132000 − 45000 = 87000, still 借.
            Assert.Equal(("100201", "2", "支付原木货款"), (lines[1].Accountelement_Code, lines[1].Voucher_No, lines[1].Voucher_Abstract));
            Assert.Equal((0m, 45000m, 87000m, "借"), (lines[1].Debit_Balance.Value, lines[1].Credit_Balance.Value, lines[1].Standard_Balance.Value, lines[1].Accountelement_Dir));

            // 87000 + 7000.50 = 94000.50. The original balance counts only USD amounts: 2000 +
            // 1000 = 3000. The 20250701 voucher lies after InEndDate and gives no line.
            Assert.Equal(("10020201", "USD", "30"), (lines[2].Accountelement_Code, lines[2].Original_Currency, lines[2].Day));
            Assert.Equal((7000.50m, 1000m, 94000.50m, 3000m), (lines[2].Debit_Balance.Value, lines[2].Debit_Ori_Balance.Value, lines[2].Standard_Balance.Value, lines[2].Original_Balance.Value));
        }

        [Fact]
        public void ComposeGivesOneNodePerAccountWithOneChildPerBook()
        {
            var rows = Service.Search_Account_BalanceForCompose(new Dictionary<string, object>
            {
                { "start_date", "20250301" }, { "end_date", "20250630" }, { "account_code", "" }, { "compose_code", "C01" }, { "book_ids", "1,2" },
            }, Compose, ComposeBooks);

            // Account nodes have no Book_Id, and the remaining rows are their per-book children.
            // Ten nodes and 20 book rows make 30.
            var nodes = rows.Where(r => r.Book_Id == null).ToList();
            Assert.Equal(10, nodes.Count);
            Assert.Equal(30, rows.Count);
            Assert.All(nodes, n => Assert.Equal("青松基金合并", n.FundName));

            // 1405 (= 140501): book 1 period begin 18000 (60), no movement; book 2 bought 9000 (30) on 20250410.
            var logs = nodes.Single(n => n.Accountelement_Code == "1405");
            Assert.Equal("库存商品", logs.Accountelement_Name);
            // Book rows carry their book's id and fund name but an empty account name.
            Assert.Equal(new[] { ("1", "青松一号基金", 18000m, 60m), ("2", "青松二号基金", 9000m, 30m) },
                logs.Children.Select(c => (c.Book_Id, c.FundName, c.Period_End_Balance.Value, c.Period_End_Quantity.Value)));
            Assert.All(logs.Children, c => Assert.Equal("", c.Accountelement_Name));
            // The node sums its books. The period begin is 18000 from book 1 alone, since book 2
            // bought after 1 March; 18000 + 9000 = 27000 and 60 + 30 = 90.
            Assert.Equal((18000m, 9000m, 27000m, 90m), (logs.Period_Begin_Balance.Value, logs.Cur_Period_Debit_Balance.Value, logs.Period_End_Balance.Value, logs.Period_End_Quantity.Value));
            // 100000 from book 1 plus 50000 from book 2.
            Assert.Equal(150000m, nodes.Single(n => n.Accountelement_Code == "3001").Period_End_Balance);
            // 6001: book 1 credits 7000.50, book 2 reverses 7000.50 in red: the scheme's current credit is zero.
            Assert.Equal(0m, nodes.Single(n => n.Accountelement_Code == "6001").Cur_Period_Credit_Balance);
        }

        [Fact]
        public void ComposeDetailRunsOneBalanceOverTheBooksOfTheSchemeInDateOrder()
        {
            // The range runs from 1 January to 31 July, so book 1's entry of 0701 is included.
            var lines = Service.Search_Account_Balance_DetailForCompose(new Dictionary<string, object>
            {
                { "InBookId", "1,2" }, { "InComposeCode", "C01" }, { "InAccountelementCode", "2202" }, { "InBeginDate", "20250101" }, { "InEndDate", "20250731" },
            }, Compose, ComposeBooks);

            // 2202 (贷): opening 30000 贷 from book 1; book 1 pays 45000 on 0301, book 2 owes 4000 on 0410, book 1 prepays 3500 on 0701.
            Assert.Equal(new[] { (30000m, "贷"), (15000m, "借"), (11000m, "借"), (14500m, "借") },
                lines.Select(l => (l.Standard_Balance.Value, l.Accountelement_Dir)));
            // The opening line has an empty Book_Id and a null FundName. Each later line names the
            // book it came from, with the books interleaved by date.
            Assert.Equal(new[] { "", "1", "2", "1" }, lines.Select(l => l.Book_Id));
            Assert.Equal(new[] { null, "青松一号基金", "青松二号基金", "青松一号基金" }, lines.Select(l => l.FundName));
            // Book 2's line is a credit of 4000, which takes 15000 借 down to 11000 借.
            Assert.Equal((0m, 4000m), (lines[2].Debit_Balance.Value, lines[2].Credit_Balance.Value));
        }
    }
}
