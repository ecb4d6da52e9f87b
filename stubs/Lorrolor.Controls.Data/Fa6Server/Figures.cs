// Stand-in for the FA6 account server: balance figures (amount, quantity, original amount) computed from voucher lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lorrolor.Fa6Server
{
    /// <summary>An amount with its quantity and original-currency amount.</summary>
    internal struct Amounts
    {
        public static readonly Amounts Zero = new Amounts(0m, 0m, 0m);

        public readonly decimal Balance;
        public readonly decimal Quantity;
        public readonly decimal Original;

        public Amounts(decimal balance, decimal quantity, decimal original)
        {
            Balance = balance;
            Quantity = quantity;
            Original = original;
        }

        public static Amounts operator +(Amounts a, Amounts b)
        {
            return new Amounts(a.Balance + b.Balance, a.Quantity + b.Quantity, a.Original + b.Original);
        }

        public static Amounts operator -(Amounts a, Amounts b)
        {
            return new Amounts(a.Balance - b.Balance, a.Quantity - b.Quantity, a.Original - b.Original);
        }

        /// <summary>What a line posts to the debit side (zero for a credit line).</summary>
        public static Amounts DebitOf(LedgerLine line)
        {
            return line.IsDebit ? new Amounts(line.Debit, line.Quantity, line.Original) : Zero;
        }

        /// <summary>What a line posts to the credit side (zero for a debit line).</summary>
        public static Amounts CreditOf(LedgerLine line)
        {
            return line.IsDebit ? Zero : new Amounts(line.Credit, line.Quantity, line.Original);
        }

        /// <summary>A line's movement signed by the direction: 借 debit − credit, 贷 credit − debit.</summary>
        public static Amounts SignedOf(LedgerLine line, string direction)
        {
            Amounts debitMinusCredit = DebitOf(line) - CreditOf(line);
            return direction == Figures.Credit ? Zero - debitMinusCredit : debitMinusCredit;
        }

        public static Amounts Sum(IEnumerable<Amounts> amounts)
        {
            return amounts.Aggregate(Zero, (total, a) => total + a);
        }

        /// <summary>A balance as the servers show it: unsigned, its direction beside it.</summary>
        public Amounts Unsigned()
        {
            return new Amounts(Math.Abs(Balance), Math.Abs(Quantity), Math.Abs(Original));
        }

        /// <summary>A figure as the servers show it: two decimals, invariant culture; movements keep their sign.</summary>
        public static string Format(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The query dates (yyyyMMdd) and the year starts derived from them.</summary>
    internal sealed class Period
    {
        public string Start { get; private set; }
        public string End { get; private set; }

        /// <summary>1 January of the start date's year: the year-begin balance is taken before it.</summary>
        public string StartYear
        {
            get { return Start.Substring(0, 4) + "0101"; }
        }

        /// <summary>1 January of the end date's year: the year-to-date movements start there.</summary>
        public string EndYear
        {
            get { return End.Substring(0, 4) + "0101"; }
        }

        public static Period Parse(string start, string end)
        {
            DateTime startDate, endDate;
            if (!TryDate(start, out startDate) || !TryDate(end, out endDate) || startDate > endDate)
            {
                return null;
            }
            return new Period { Start = start, End = end };
        }

        public static bool Before(LedgerLine line, string date)
        {
            return string.CompareOrdinal(line.Voucher.Date, date) < 0;
        }

        public static bool UpTo(LedgerLine line, string date)
        {
            return string.CompareOrdinal(line.Voucher.Date, date) <= 0;
        }

        public static bool Within(LedgerLine line, string from, string to)
        {
            return string.CompareOrdinal(line.Voucher.Date, from) >= 0 && string.CompareOrdinal(line.Voucher.Date, to) <= 0;
        }

        private static bool TryDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }

    /// <summary>The 27 figures of one account row: balances are signed by the account's direction, movements are plain sums.</summary>
    internal sealed class Figures
    {
        public const string Debit = "借";
        public const string Credit = "贷";
        public const string Even = "平";

        public Amounts YearBegin;
        public Amounts PeriodBegin;
        public Amounts CurrentDebit;
        public Amounts CurrentCredit;
        public Amounts YearDebit;
        public Amounts YearCredit;
        public Amounts TotalDebit;
        public Amounts TotalCredit;
        public Amounts PeriodEnd;

        /// <summary>Figures of the lines (an account and its sub-accounts) for the period, signed by the direction.</summary>
        public static Figures Of(IList<LedgerLine> lines, string direction, Period period)
        {
            var figures = new Figures
            {
                YearBegin = BalanceOf(lines.Where(l => Period.Before(l, period.StartYear)), direction),
                PeriodBegin = BalanceOf(lines.Where(l => Period.Before(l, period.Start)), direction),
                CurrentDebit = DebitOf(lines.Where(l => Period.Within(l, period.Start, period.End))),
                CurrentCredit = CreditOf(lines.Where(l => Period.Within(l, period.Start, period.End))),
                YearDebit = DebitOf(lines.Where(l => Period.Within(l, period.EndYear, period.End))),
                YearCredit = CreditOf(lines.Where(l => Period.Within(l, period.EndYear, period.End))),
                TotalDebit = DebitOf(lines.Where(l => Period.UpTo(l, period.End))),
                TotalCredit = CreditOf(lines.Where(l => Period.UpTo(l, period.End))),
            };
            Amounts movement = figures.CurrentDebit - figures.CurrentCredit;
            figures.PeriodEnd = figures.PeriodBegin + (direction == Credit ? Amounts.Zero - movement : movement);
            return figures;
        }

        /// <summary>The balance of the lines signed by the direction.</summary>
        public static Amounts BalanceOf(IEnumerable<LedgerLine> lines, string direction)
        {
            return Amounts.Sum(lines.Select(l => Amounts.SignedOf(l, direction)));
        }

        /// <summary>How a signed balance shows: the account's direction when positive, the opposite when negative, 平 at zero.</summary>
        public static string DirectionOf(decimal signedBalance, string direction)
        {
            if (signedBalance == 0m)
            {
                return Even;
            }
            if (signedBalance > 0m)
            {
                return direction;
            }
            return direction == Credit ? Debit : Credit;
        }

        private static Amounts DebitOf(IEnumerable<LedgerLine> lines)
        {
            return Amounts.Sum(lines.Select(Amounts.DebitOf));
        }

        private static Amounts CreditOf(IEnumerable<LedgerLine> lines)
        {
            return Amounts.Sum(lines.Select(Amounts.CreditOf));
        }
    }
}
