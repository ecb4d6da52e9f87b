// Stand-in for the Lorrolor platform: its cache of books, book funds, funds and compose schemes, read from the FA6 stand-in server's ledger.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorrolor.Fa6Server;

namespace Lorrolor.Data.Cache
{
    public static class CacheReader
    {
        public static class AccountBook
        {
            /// <summary>The book with this id, or null.</summary>
            public static Lorrolor.Models.AccountBook Get(string bookId)
            {
                LedgerBook book = Ledger.Current.Book(bookId);
                return book == null ? null : ToModel(book);
            }

            /// <summary>Every book of the ledger (the parameter is not read).</summary>
            public static List<Lorrolor.Models.AccountBook> List(object param)
            {
                return Ledger.Current.Books.Select(ToModel).ToList();
            }

            private static Lorrolor.Models.AccountBook ToModel(LedgerBook book)
            {
                return new Lorrolor.Models.AccountBook { book_id = book.Id, book_code = book.Code, book_name = book.Name };
            }
        }

        public static class AccountBookFund
        {
            /// <summary>The fund of each book named by param.book_ids (every book when it has none).</summary>
            public static List<Lorrolor.Models.AccountBookFund> List(object param)
            {
                string[] bookIds = Ids(param, "book_ids");
                return Ledger.Current.Books.Where(b => bookIds == null || bookIds.Contains(b.Id))
                    .Select(b => new Lorrolor.Models.AccountBookFund { book_id = b.Id, fund_id = b.FundId }).ToList();
            }
        }

        public static class FundInfo
        {
            /// <summary>The funds named by param.fund_ids (every fund when it has none), each once.</summary>
            public static IList<Lorrolor.Models.FundInfo> List(object param)
            {
                string[] fundIds = Ids(param, "fund_ids");
                return Ledger.Current.Funds.Where(f => fundIds == null || fundIds.Contains(f.Id))
                    .Select(f => new Lorrolor.Models.FundInfo { fund_id = f.Id, fund_name = f.Name }).ToList();
            }
        }

        public static class ComposeInfo
        {
            /// <summary>The compose scheme with this code (its books' ids comma separated), or null.</summary>
            public static Lorrolor.Models.ComposeFullInfo Get(string composeCode)
            {
                LedgerCompose compose = Ledger.Current.Compose(composeCode);
                return compose == null ? null : new Lorrolor.Models.ComposeFullInfo
                {
                    compose_code = compose.Code, compose_name = compose.Name, book_ids = string.Join(",", compose.BookIds)
                };
            }
        }

        /// <summary>The ids in the named list property of an anonymous object, or null when it has none.</summary>
        private static string[] Ids(object param, string name)
        {
            var property = param == null ? null : param.GetType().GetProperty(name);
            object value = property == null ? null : property.GetValue(param);
            var list = value as IEnumerable;
            return list == null ? null : list.Cast<object>().Select(v => v == null ? "" : v.ToString()).ToArray();
        }
    }
}
