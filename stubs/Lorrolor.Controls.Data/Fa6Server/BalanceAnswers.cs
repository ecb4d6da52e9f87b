// Stand-in for the FA6 account server: the account balance table (科目余额表) of a book or of the books of a compose scheme.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lorrolor.Fa6Server
{
    internal static class BalanceAnswers
    {
        /// <summary>Prefixes of the nine figures, in the order of the positional attributes [8..34].</summary>
        private static readonly string[] FigureNames =
        {
            "year_begin", "period_begin", "cur_period_debit", "cur_period_credit",
            "acc_year_debit", "acc_year_credit", "acc_debit", "acc_credit", "period_end",
        };

        /// <summary>dat_account_subject_balance (book_id, start_date, end_date, account_code): one row per account shown, in pre-order.</summary>
        public static object SubjectBalance(Query query)
        {
            List<List<XAttribute>> rows;
            string problem = BookRows(query, out rows);
            return problem != null ? Answers.Failed(problem) : Answers.StaticData(rows.Select(r => new XElement("row", r)));
        }

        /// <summary>The report platform's data service of the same name: the same rows as &lt;Table&gt;&lt;data&gt;&lt;row …/&gt;.</summary>
        public static object ReportTable(Query query)
        {
            List<List<XAttribute>> rows;
            string problem = BookRows(query, out rows);
            if (problem != null)
            {
                return Answers.Failed(problem);
            }
            return Answers.Xml(new XElement("Table", new XElement("data", rows.Select(r => new XElement("row", r)))));
        }

        /// <summary>
        /// dat_account_balance_compose (compose_code, book_ids, start_date, end_date, account_code): for each account shown, in pre-order,
        /// one row per book with the book's own figures, followed by element_code (category), element_type (account code) and book_id.
        /// </summary>
        public static object ComposeBalance(Query query)
        {
            Ledger ledger = Ledger.Current;
            List<LedgerBook> books = ledger.ComposeBooks(query.List("book_ids"), query.Text("compose_code"));
            Period period = Period.Parse(query.Text("start_date"), query.Text("end_date"));
            string problem = Problem(books, period, query.Text("book_ids"));
            if (problem != null)
            {
                return Answers.Failed(problem);
            }
            var sheet = new BalanceSheet(ledger.ChartOf(books.Select(b => b.PlanCode)), query.List("account_code"));
            var rows = new List<XElement>();
            foreach (LedgerAccount account in sheet.ShownAccounts())
            {
                foreach (LedgerBook book in books.Where(b => ledger.Accounts.Any(a => a.PlanCode == b.PlanCode && a.Code == account.Code)))
                {
                    rows.Add(new XElement("row", BalanceAttributes(account, sheet.FiguresOf(account, ledger.LinesOf(book.Id), period)),
                        new XAttribute("element_code", account.Category),
                        new XAttribute("element_type", account.Code),
                        new XAttribute("book_id", book.Id)));
                }
            }
            return Answers.StaticData(rows);
        }

        /// <summary>The 36 attributes of one account row, in the positional order AccountBalanceService.GetModel reads.</summary>
        public static List<XAttribute> BalanceAttributes(LedgerAccount account, Figures figures)
        {
            var attributes = new List<XAttribute>
            {
                new XAttribute("rec_id", account.Code),
                new XAttribute("accountelement_code", account.Code),
                new XAttribute("accountelement_name", account.Name),
                new XAttribute("accountelement_parent", account.ParentCode),
                new XAttribute("nc_dir", Figures.DirectionOf(figures.YearBegin.Balance, account.Direction)),
                new XAttribute("qc_dir", Figures.DirectionOf(figures.PeriodBegin.Balance, account.Direction)),
                new XAttribute("qm_dir", Figures.DirectionOf(figures.PeriodEnd.Balance, account.Direction)),
                new XAttribute("level_no", account.Level),
            };
            Amounts[] amounts =
            {
                figures.YearBegin.Unsigned(), figures.PeriodBegin.Unsigned(), figures.CurrentDebit, figures.CurrentCredit,
                figures.YearDebit, figures.YearCredit, figures.TotalDebit, figures.TotalCredit, figures.PeriodEnd.Unsigned(),
            };
            for (int i = 0; i < FigureNames.Length; i++)
            {
                attributes.Add(new XAttribute(FigureNames[i] + "_balance", Amounts.Format(amounts[i].Balance)));
                attributes.Add(new XAttribute(FigureNames[i] + "_quantity", Amounts.Format(amounts[i].Quantity)));
                attributes.Add(new XAttribute(FigureNames[i] + "_ori_balance", Amounts.Format(amounts[i].Original)));
            }
            attributes.Add(new XAttribute("original_currency", account.Currency));
            return attributes;
        }

        /// <summary>The rows of one book for the query, or the reason there are none.</summary>
        private static string BookRows(Query query, out List<List<XAttribute>> rows)
        {
            rows = null;
            Ledger ledger = Ledger.Current;
            List<LedgerBook> books = ledger.BooksNamed(query.List("book_id"));
            Period period = Period.Parse(query.Text("start_date"), query.Text("end_date"));
            string problem = Problem(books, period, query.Text("book_id"));
            if (problem != null)
            {
                return problem;
            }
            LedgerBook book = books[0];
            var sheet = new BalanceSheet(ledger.ChartOf(new[] { book.PlanCode }), query.List("account_code"));
            List<LedgerLine> lines = ledger.LinesOf(book.Id).ToList();
            rows = sheet.ShownAccounts().Select(a => BalanceAttributes(a, sheet.FiguresOf(a, lines, period))).ToList();
            return null;
        }

        private static string Problem(List<LedgerBook> books, Period period, string bookIds)
        {
            if (books == null)
            {
                return "Unknown book(s): '" + bookIds + "'.";
            }
            return period == null ? "start_date and end_date must be dates yyyyMMdd, the start not after the end." : null;
        }
    }

    /// <summary>A chart of accounts restricted to the chosen accounts (listed codes and their sub-accounts; none listed = all).</summary>
    internal sealed class BalanceSheet
    {
        private readonly List<LedgerAccount> chart;
        private readonly HashSet<string> chosen;

        public BalanceSheet(List<LedgerAccount> chart, string[] accountCodes)
        {
            this.chart = chart;
            if (accountCodes.Length > 0)
            {
                chosen = new HashSet<string>(accountCodes.SelectMany(code => Ledger.SubtreeCodes(chart, code)));
            }
        }

        /// <summary>The accounts holding a chosen account in their subtree, in pre-order.</summary>
        public IEnumerable<LedgerAccount> ShownAccounts()
        {
            return chart.Where(a => chosen == null || Ledger.SubtreeCodes(chart, a.Code).Overlaps(chosen));
        }

        /// <summary>The account's figures: the sums over the chosen lines of its subtree.</summary>
        public Figures FiguresOf(LedgerAccount account, IEnumerable<LedgerLine> bookLines, Period period)
        {
            HashSet<string> subtree = Ledger.SubtreeCodes(chart, account.Code);
            var lines = bookLines.Where(l => subtree.Contains(l.AccountCode) && (chosen == null || chosen.Contains(l.AccountCode))).ToList();
            return Figures.Of(lines, account.Direction, period);
        }
    }
}
