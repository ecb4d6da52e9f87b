// Stand-in for the Lorrolor platform: the models (Lorrolor.Models) the module exchanges with the host and the FA6 server.
using System.Collections.ObjectModel;
using System.Linq;
using Lorrolor.Controls.Data;
using Lorrolor.Data.Cache;

namespace Lorrolor.Models
{
    public class SelectItem : NotifyPropertyChangedBase
    {
        private bool isChecked;

        public string Text { get; set; }

        public string Value { get; set; }

        public object Data { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public override string ToString()
        {
            return Value;
        }
    }

    public class AccountBook
    {
        public string book_id { get; set; }

        public string book_code { get; set; }

        public string book_name { get; set; }
    }

    public class ComposeInfo
    {
        public string compose_code { get; set; }

        public string compose_name { get; set; }
    }

    public class ComposeFullInfo : ComposeInfo
    {
        /// <summary>Ids of the books of the scheme, comma separated.</summary>
        public string book_ids { get; set; }

        public AccountBook[] GetAccountBooks()
        {
            return (book_ids ?? "").Split(',').Select(CacheReader.AccountBook.Get).Where(b => b != null).ToArray();
        }
    }

    public class FundInfo
    {
        public string fund_id { get; set; }

        public string fund_name { get; set; }
    }

    public class AccountBookFund
    {
        public string book_id { get; set; }

        public string fund_id { get; set; }
    }

    public class QueryResult<T>
    {
        public bool IsSuccess { get; set; }

        public bool HasData
        {
            get { return Rows != null && Rows.Count > 0; }
        }

        public ObservableCollection<T> Rows { get; set; } = new ObservableCollection<T>();
    }

    public class AccountPeriod
    {
        /// <summary>yyyyMMdd</summary>
        public string min_date { get; set; }

        /// <summary>yyyyMMdd</summary>
        public string max_date { get; set; }
    }

    public class AccountSubject
    {
        public string accountelement_code { get; set; }

        public int isleaf { get; set; }
    }
}

namespace HsReport.Builder
{
    /// <summary>A report file of the report platform.</summary>
    public class ReportViewData
    {
    }
}
