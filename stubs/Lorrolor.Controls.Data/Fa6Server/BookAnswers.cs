// Stand-in for the FA6 account server: what it tells about books — voucher periods, chart-of-accounts plans and their accounts.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lorrolor.Models;

namespace Lorrolor.Fa6Server
{
    internal static class BookAnswers
    {
        /// <summary>Get_MinMaxPeriod (book_id): the book's first and last voucher dates; no row when it has no voucher.</summary>
        public static QueryResult<AccountPeriod> MinMaxPeriod(Query query)
        {
            Ledger ledger = Ledger.Current;
            List<LedgerBook> books = ledger.BooksNamed(query.List("book_id"));
            return books == null ? new QueryResult<AccountPeriod>() : Answers.Rows(PeriodsOf(ledger, books));
        }

        /// <summary>Get_MinMaxPeriodForCompose (book_ids, compose_code): one period per book that has vouchers.</summary>
        public static QueryResult<AccountPeriod> MinMaxPeriodForCompose(Query query)
        {
            Ledger ledger = Ledger.Current;
            List<LedgerBook> books = ledger.ComposeBooks(query.List("book_ids"), query.Text("compose_code"));
            return books == null ? new QueryResult<AccountPeriod>() : Answers.Rows(PeriodsOf(ledger, books));
        }

        /// <summary>GetAccountbookPlancodes (book_ids, compose_code): book_id and element_code (the plan code) per book.</summary>
        public static QueryResult<Dictionary<string, string>> PlanCodes(Query query)
        {
            List<LedgerBook> books = Ledger.Current.ComposeBooks(query.List("book_ids"), query.Text("compose_code"));
            if (books == null)
            {
                return new QueryResult<Dictionary<string, string>>();
            }
            return Answers.Rows(books.Select(b => new Dictionary<string, string> { { "book_id", b.Id }, { "element_code", b.PlanCode } }));
        }

        /// <summary>Get_ElementMessage (book_id): the accounts of the book's plan with their leaf flag.</summary>
        public static QueryResult<AccountSubject> Subjects(Query query)
        {
            List<LedgerAccount> chart = BookChart(query);
            return chart == null ? new QueryResult<AccountSubject>() : Answers.Rows(chart.Select(ToSubject));
        }

        /// <summary>Get_ElementMessageForCompose: the accounts of the plans (plancodes, else the books' plans).</summary>
        public static QueryResult<AccountSubject> SubjectsForCompose(Query query)
        {
            List<LedgerAccount> chart = ComposeChart(query);
            return chart == null ? new QueryResult<AccountSubject>() : Answers.Rows(chart.Select(ToSubject));
        }

        /// <summary>Get_ElementMessageByXml (book_id): the accounts as XML rows, code, name, parent, level in that order.</summary>
        public static object SubjectXml(Query query)
        {
            List<LedgerAccount> chart = BookChart(query);
            return chart == null ? Answers.Failed("Unknown book_id " + query.Text("book_id") + ".") : Answers.StaticData(chart.Select(ToSubjectRow));
        }

        /// <summary>Get_ElementMessageByXmlForCompose: the compose chart as XML rows.</summary>
        public static object SubjectXmlForCompose(Query query)
        {
            List<LedgerAccount> chart = ComposeChart(query);
            return chart == null ? Answers.Failed("Unknown books " + query.Text("book_ids") + ".") : Answers.StaticData(chart.Select(ToSubjectRow));
        }

        private static IEnumerable<AccountPeriod> PeriodsOf(Ledger ledger, IEnumerable<LedgerBook> books)
        {
            foreach (LedgerBook book in books)
            {
                var dates = ledger.Vouchers.Where(v => v.BookId == book.Id).Select(v => v.Date).OrderBy(d => d, System.StringComparer.Ordinal).ToList();
                if (dates.Count > 0)
                {
                    yield return new AccountPeriod { min_date = dates.First(), max_date = dates.Last() };
                }
            }
        }

        private static List<LedgerAccount> BookChart(Query query)
        {
            Ledger ledger = Ledger.Current;
            LedgerBook book = ledger.Book(query.Text("book_id"));
            return book == null ? null : ledger.ChartOf(new[] { book.PlanCode });
        }

        private static List<LedgerAccount> ComposeChart(Query query)
        {
            Ledger ledger = Ledger.Current;
            string[] planCodes = query.List("plancodes");
            if (planCodes.Length > 0)
            {
                return ledger.ChartOf(planCodes);
            }
            List<LedgerBook> books = ledger.ComposeBooks(query.List("book_ids"), query.Text("compose_code"));
            return books == null ? null : ledger.ChartOf(books.Select(b => b.PlanCode));
        }

        private static AccountSubject ToSubject(LedgerAccount account)
        {
            return new AccountSubject { accountelement_code = account.Code, isleaf = account.IsLeaf ? 1 : 0 };
        }

        private static XElement ToSubjectRow(LedgerAccount account)
        {
            return new XElement("row",
                new XAttribute("accountelement_code", account.Code),
                new XAttribute("accountelement_name", account.Name),
                new XAttribute("accountelement_parent", account.ParentCode),
                new XAttribute("level_no", account.Level));
        }
    }
}
