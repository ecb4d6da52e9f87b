// Stand-in for the FA6 account server: its ledger (funds, books, compose schemes, charts of accounts, vouchers), read from an XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lorrolor.Fa6Server
{
    internal sealed class LedgerFund
    {
        public string Id;
        public string Name;
    }

    internal sealed class LedgerBook
    {
        public string Id;
        public string Code;
        public string Name;
        public string FundId;
        /// <summary>Code of the book's chart of accounts (the element_code of the plan).</summary>
        public string PlanCode;
    }

    internal sealed class LedgerCompose
    {
        public string Code;
        public string Name;
        public string[] BookIds;
    }

    internal sealed class LedgerAccount
    {
        public string PlanCode;
        public string Code;
        public string Name;
        /// <summary>Empty for a level-1 account.</summary>
        public string ParentCode;
        public int Level;
        public bool IsLeaf;
        /// <summary>借 or 贷.</summary>
        public string Direction;
        /// <summary>Category label such as 资产类(1).</summary>
        public string Category;
        /// <summary>Currency code of a foreign-currency account, empty otherwise.</summary>
        public string Currency;
    }

    internal sealed class LedgerVoucher
    {
        public string BookId;
        /// <summary>yyyyMMdd</summary>
        public string Date;
        public int Number;
        public string Abstract;
        public List<LedgerLine> Lines = new List<LedgerLine>();
    }

    /// <summary>A voucher line: it posts to one side, debit or credit; quantity and original amount belong to that side.</summary>
    internal sealed class LedgerLine
    {
        public LedgerVoucher Voucher;
        public int Index;
        public string AccountCode;
        public decimal Debit;
        public decimal Credit;
        public decimal Quantity;
        public decimal Original;
        public string Currency;

        public bool IsDebit
        {
            get { return Debit != 0; }
        }
    }

    internal sealed class Ledger
    {
        /// <summary>Environment variable naming another ledger file than the one shipped beside the assembly.</summary>
        public const string LedgerVariable = "LORROLOR_FA6_LEDGER";

        private static readonly object loadLock = new object();
        private static Ledger loaded;

        public List<LedgerFund> Funds { get; private set; }
        public List<LedgerBook> Books { get; private set; }
        public List<LedgerCompose> Composes { get; private set; }
        public List<LedgerAccount> Accounts { get; private set; }
        public List<LedgerVoucher> Vouchers { get; private set; }

        /// <summary>The ledger the setting names, read once.</summary>
        public static Ledger Current
        {
            get
            {
                lock (loadLock)
                {
                    return loaded ?? (loaded = Load(CurrentPath()));
                }
            }
        }

        /// <summary>The file named by LORROLOR_FA6_LEDGER, else Fa6Server/ledger.xml beside the application.</summary>
        public static string CurrentPath()
        {
            string setting = Environment.GetEnvironmentVariable(LedgerVariable);
            return string.IsNullOrWhiteSpace(setting)
                ? Path.Combine(AppContext.BaseDirectory, "Fa6Server", "ledger.xml")
                : Path.GetFullPath(setting);
        }

        public static Ledger Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The FA6 stand-in ledger file does not exist (set " + LedgerVariable + " to name one).", path);
            }
            XElement root = XDocument.Load(path).Root;
            var ledger = new Ledger
            {
                Funds = root.Elements("funds").Elements("fund").Select(ReadFund).ToList(),
                Books = root.Elements("books").Elements("book").Select(ReadBook).ToList(),
                Composes = root.Elements("composes").Elements("compose").Select(ReadCompose).ToList(),
                Accounts = root.Elements("plans").Elements("plan").SelectMany(ReadPlan).ToList(),
                Vouchers = root.Elements("vouchers").Elements("voucher").Select(ReadVoucher).ToList(),
            };
            return ledger;
        }

        public LedgerBook Book(string bookId)
        {
            return Books.FirstOrDefault(b => b.Id == bookId);
        }

        public LedgerCompose Compose(string composeCode)
        {
            return Composes.FirstOrDefault(c => c.Code == composeCode);
        }

        /// <summary>The books named by the ids, or null when there is none or one of them is not in the ledger.</summary>
        public List<LedgerBook> BooksNamed(IEnumerable<string> bookIds)
        {
            var books = bookIds.Select(Book).ToList();
            return books.Count > 0 && books.All(b => b != null) ? books : null;
        }

        /// <summary>The books of a compose call: the listed ids, else the books of the scheme; null as for BooksNamed.</summary>
        public List<LedgerBook> ComposeBooks(string[] bookIds, string composeCode)
        {
            LedgerCompose compose = Compose(composeCode);
            return BooksNamed(bookIds.Length > 0 || compose == null ? bookIds : compose.BookIds);
        }

        /// <summary>The accounts of the plans, each code once, in pre-order: each parent right before its subtree, siblings by code.</summary>
        public List<LedgerAccount> ChartOf(IEnumerable<string> planCodes)
        {
            var plans = planCodes.ToList();
            var accounts = Accounts.Where(a => plans.Contains(a.PlanCode))
                .GroupBy(a => a.Code).Select(g => g.First()).ToList();
            var result = new List<LedgerAccount>();
            AddSubtrees(accounts, accounts.Where(a => !accounts.Any(p => p.Code == a.ParentCode)), result);
            return result;
        }

        /// <summary>The code and the codes of its sub-accounts in a pre-order chart; empty when the chart lacks the code.</summary>
        public static HashSet<string> SubtreeCodes(List<LedgerAccount> chart, string code)
        {
            var codes = new HashSet<string>();
            if (chart.Any(a => a.Code == code))
            {
                codes.Add(code);
                foreach (var account in chart.Where(a => codes.Contains(a.ParentCode)))
                {
                    codes.Add(account.Code);
                }
            }
            return codes;
        }

        /// <summary>The lines of the book's vouchers.</summary>
        public IEnumerable<LedgerLine> LinesOf(string bookId)
        {
            return Vouchers.Where(v => v.BookId == bookId).SelectMany(v => v.Lines);
        }

        private static void AddSubtrees(List<LedgerAccount> accounts, IEnumerable<LedgerAccount> roots, List<LedgerAccount> result)
        {
            foreach (var account in roots.OrderBy(a => a.Code, StringComparer.Ordinal))
            {
                result.Add(account);
                AddSubtrees(accounts, accounts.Where(a => a.ParentCode == account.Code), result);
            }
        }

        private static LedgerFund ReadFund(XElement e)
        {
            return new LedgerFund { Id = Text(e, "id"), Name = Text(e, "name") };
        }

        private static LedgerBook ReadBook(XElement e)
        {
            return new LedgerBook { Id = Text(e, "id"), Code = Text(e, "code"), Name = Text(e, "name"), FundId = Text(e, "fund"), PlanCode = Text(e, "plan") };
        }

        private static LedgerCompose ReadCompose(XElement e)
        {
            return new LedgerCompose { Code = Text(e, "code"), Name = Text(e, "name"), BookIds = SplitList(Text(e, "books")) };
        }

        private static IEnumerable<LedgerAccount> ReadPlan(XElement plan)
        {
            return plan.Elements("account").Select(e => new LedgerAccount
            {
                PlanCode = Text(plan, "code"),
                Code = Text(e, "code"),
                Name = Text(e, "name"),
                ParentCode = Text(e, "parent"),
                Level = int.Parse(Text(e, "level"), CultureInfo.InvariantCulture),
                IsLeaf = Text(e, "leaf") == "1",
                Direction = Text(e, "dir"),
                Category = Text(e, "category"),
                Currency = Text(e, "currency"),
            });
        }

        private static LedgerVoucher ReadVoucher(XElement e)
        {
            var voucher = new LedgerVoucher
            {
                BookId = Text(e, "book"),
                Date = Text(e, "date"),
                Number = int.Parse(Text(e, "no"), CultureInfo.InvariantCulture),
                Abstract = Text(e, "abstract"),
            };
            foreach (var line in e.Elements("line"))
            {
                voucher.Lines.Add(new LedgerLine
                {
                    Voucher = voucher,
                    Index = voucher.Lines.Count + 1,
                    AccountCode = Text(line, "account"),
                    Debit = Number(line, "debit"),
                    Credit = Number(line, "credit"),
                    Quantity = Number(line, "quantity"),
                    Original = Number(line, "original"),
                    Currency = Text(line, "currency"),
                });
            }
            return voucher;
        }

        public static string[] SplitList(string text)
        {
            return (text ?? "").Split(',').Select(s => s.Trim().Trim('\'', '"').Trim()).Where(s => s.Length > 0).ToArray();
        }

        private static string Text(XElement e, string name)
        {
            return (string)e.Attribute(name) ?? "";
        }

        private static decimal Number(XElement e, string name)
        {
            string text = Text(e, name);
            return text.Length == 0 ? 0m : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
