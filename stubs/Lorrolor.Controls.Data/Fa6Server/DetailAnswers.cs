// Stand-in for the FA6 account server: the detail ledger (明细账) of an account — its voucher lines with a running balance.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lorrolor.Fa6Server
{
    internal static class DetailAnswers
    {
        /// <summary>
        /// dat_account_balance_detail(_compose) (InBookId, InAccountelementCode, InBeginDate, InEndDate): an opening row, then the
        /// lines of the account and its sub-accounts between the dates in date/book/number order, each with the running balance.
        /// An empty code means every account, without opening row (running balance debit − credit). InBookId may list several books;
        /// the compose form adds book_id to each row.
        /// </summary>
        public static object Detail(Query query, bool compose)
        {
            Ledger ledger = Ledger.Current;
            List<LedgerBook> books = ledger.BooksNamed(query.List("InBookId"));
            Period period = Period.Parse(query.Text("InBeginDate"), query.Text("InEndDate"));
            if (books == null || period == null)
            {
                return Answers.Failed("InBookId must name books of the ledger, InBeginDate and InEndDate dates yyyyMMdd in order.");
            }
            List<LedgerAccount> chart = ledger.ChartOf(books.Select(b => b.PlanCode));
            string code = query.Text("InAccountelementCode");
            LedgerAccount account = chart.FirstOrDefault(a => a.Code == code);
            if (code.Length > 0 && account == null)
            {
                return Answers.Failed("Unknown account " + code + ".");
            }
            return Answers.StaticData(Rows(ledger, books, chart, account, period).Select(r => r.ToElement(compose)));
        }

        private static IEnumerable<DetailRow> Rows(Ledger ledger, List<LedgerBook> books, List<LedgerAccount> chart, LedgerAccount account, Period period)
        {
            string direction = account == null ? Figures.Debit : account.Direction;
            List<LedgerLine> lines = LinesOf(ledger, books, chart, account);
            Amounts running = Figures.BalanceOf(lines.Where(l => Period.Before(l, period.Start)), direction);
            int recId = 0;
            if (account != null)
            {
                yield return DetailRow.Opening(recId++, account, period.Start, running, direction);
            }
            foreach (LedgerLine line in lines.Where(l => Period.Within(l, period.Start, period.End)))
            {
                running = running + Amounts.SignedOf(line, direction);
                yield return DetailRow.Of(recId++, line, chart.FirstOrDefault(a => a.Code == line.AccountCode), running, direction);
            }
        }

        /// <summary>The lines of the books in the account's subtree (every line when no account), in date/book/number/line order.</summary>
        private static List<LedgerLine> LinesOf(Ledger ledger, List<LedgerBook> books, List<LedgerAccount> chart, LedgerAccount account)
        {
            HashSet<string> subtree = account == null ? null : Ledger.SubtreeCodes(chart, account.Code);
            return books.SelectMany((book, position) => ledger.LinesOf(book.Id).Select(line => new { line, position }))
                .Where(x => subtree == null || subtree.Contains(x.line.AccountCode))
                .OrderBy(x => x.line.Voucher.Date, System.StringComparer.Ordinal)
                .ThenBy(x => x.position)
                .ThenBy(x => x.line.Voucher.Number)
                .ThenBy(x => x.line.Index)
                .Select(x => x.line)
                .ToList();
        }
    }

    /// <summary>One row of the detail ledger.</summary>
    internal sealed class DetailRow
    {
        public const string OpeningAbstract = "期初余额";

        public int RecId;
        public string Date;
        public string VoucherNo;
        public string Abstract;
        public Amounts Debit;
        public Amounts Credit;
        public string AccountCode;
        public string AccountName;
        public string Currency;
        public Amounts Running;
        public string RunningDirection;
        public string BookId;

        public static DetailRow Opening(int recId, LedgerAccount account, string date, Amounts balance, string direction)
        {
            return new DetailRow
            {
                RecId = recId, Date = date, VoucherNo = "", Abstract = OpeningAbstract,
                Debit = Amounts.Zero, Credit = Amounts.Zero,
                AccountCode = account.Code, AccountName = account.Name, Currency = account.Currency,
                Running = balance.Unsigned(), RunningDirection = Figures.DirectionOf(balance.Balance, direction), BookId = "",
            };
        }

        public static DetailRow Of(int recId, LedgerLine line, LedgerAccount lineAccount, Amounts running, string direction)
        {
            string accountCurrency = lineAccount == null ? "" : lineAccount.Currency;
            return new DetailRow
            {
                RecId = recId, Date = line.Voucher.Date, VoucherNo = line.Voucher.Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Abstract = line.Voucher.Abstract,
                Debit = Amounts.DebitOf(line), Credit = Amounts.CreditOf(line),
                AccountCode = line.AccountCode, AccountName = lineAccount == null ? "" : lineAccount.Name,
                Currency = line.Currency.Length > 0 ? line.Currency : accountCurrency,
                Running = running.Unsigned(), RunningDirection = Figures.DirectionOf(running.Balance, direction), BookId = line.Voucher.BookId,
            };
        }

        /// <summary>The attributes in GetAccountBalanceDetailModel's positional order [0..18], then book_id for the compose form.</summary>
        public XElement ToElement(bool withBookId)
        {
            var row = new XElement("row",
                new XAttribute("rec_id", RecId),
                new XAttribute("fiscal_year", DatePart(0, 4)),
                new XAttribute("fiscal_month", DatePart(4, 2)),
                new XAttribute("day", DatePart(6, 2)),
                new XAttribute("voucher_no", VoucherNo),
                new XAttribute("voucher_abstract", Abstract),
                new XAttribute("debit_ori_balance", Amounts.Format(Debit.Original)),
                new XAttribute("debit_balance", Amounts.Format(Debit.Balance)),
                new XAttribute("debit_quantity", Amounts.Format(Debit.Quantity)),
                new XAttribute("accountelement_code", AccountCode),
                new XAttribute("accountelement_name", AccountName),
                new XAttribute("credit_ori_balance", Amounts.Format(Credit.Original)),
                new XAttribute("credit_balance", Amounts.Format(Credit.Balance)),
                new XAttribute("credit_quantity", Amounts.Format(Credit.Quantity)),
                new XAttribute("standard_balance", Amounts.Format(Running.Balance)),
                new XAttribute("quantity", Amounts.Format(Running.Quantity)),
                new XAttribute("original_balance", Amounts.Format(Running.Original)),
                new XAttribute("original_currency", Currency),
                new XAttribute("accountelement_dir", RunningDirection));
            if (withBookId)
            {
                row.Add(new XAttribute("book_id", BookId));
            }
            return row;
        }

        /// <summary>A part of the yyyyMMdd date as a number without leading zero (month 1, day 5).</summary>
        private int DatePart(int start, int length)
        {
            return int.Parse(Date.Substring(start, length), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
