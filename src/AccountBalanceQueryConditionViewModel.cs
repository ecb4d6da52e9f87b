/*
 * Backs the query-condition dialog for an account balance report. The user picks one of three date
 * conditions (a single date, a date range, or a range of accounting years and months) and a list
 * of account subject codes. LoadData must run first: it reads the book's earliest and latest
 * period dates, fills the year lists and pulls the preset dates into that span. Picking a year
 * rebuilds the matching month list within those bounds. OnApply turns the active condition into a
 * dictionary of yyyyMMdd dates and quoted leaf account codes, then raises Applied. The subject
 * command opens a child dialog whose chosen codes are written back into AccountSubject.
 */
using System;
using System.Text;
using System.Windows.Input;
using Lorrolor.Core;
using TORREBEX.WPF.Core;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorrolor.Controls;
using Lorrolor.Controls.Data;
using Lorrolor.Utils;
using Lorrolor.Models;
using Lorrolor.Security;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 科目余额表查询条件视图模型
    /// </summary>
    [Dialog(TypeName = "Lorrolor.Components.AccountBalance.AccountBalanceQueryCondition,Lorrolor.Components.AccountBalance")]
    public class AccountBalanceQueryConditionViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The three commands are created once in the constructor and only exposed through
        /// read-only properties.
        /// </summary>
        private readonly ICommand _applyCommand;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _accountSubjectCommand;
        /// <summary>
        /// Created on the first opening of the subject dialog and kept from then on; OnApply checks
        /// whether it is null to decide how typed codes are expanded into leaf codes.
        /// </summary>
        private AccountSubjectSelectDialogViewModel _accountSubjectSelectDialogViewModel;
        /// <summary>
        /// Set by LoadData; the subject dialog and OnApply's typed-code path both call into it, so
        /// LoadData has to run before either.
        /// </summary>
        private AccountBalanceService _accountBalanceService;
        private ObservableCollection<SelectItem> _accountRangeBeginYearList;
        private ObservableCollection<SelectItem> _accountRangeBeginMonthList;
        private ObservableCollection<SelectItem> _accountRangeEndYearList;
        private ObservableCollection<SelectItem> _accountRangeEndMonthList;
        /// <summary>
        /// The selected year and month items for the accounting-period range; a change to either
        /// year setter rebuilds the matching month list.
        /// </summary>
        private SelectItem _accountRangeBeginYear;
        private SelectItem _accountRangeBeginMonth;
        private SelectItem _accountRangeEndYear;
        private SelectItem _accountRangeEndMonth;
        private DateTime _singleDate;
        private DateTime _rangeStartDate;
        private DateTime _rangeEndDate;
        /// <summary>
        /// MaxValue and MinValue hold the latest and earliest dates of the book's accounting
        /// periods, parsed in LoadData; every date clamp and month-list bound reads them.
        /// </summary>
        private DateTime _maxValue;
        private DateTime _minValue;
        private string _accountSubject;
        /// <summary>
        /// Names the active condition mode: "radioButtonType1" uses SingleDate, "radioButtonType2"
        /// uses RangeStartDate/RangeEndDate, and "radioButtonType3" uses the year and month
        /// selections; OnApply switches on it.
        /// </summary>
        private string _radioButtonType;
        /// <summary>
        /// Backing delegates for the Applied and Canceled events, invoked directly by OnApply and
        /// OnCancel.
        /// </summary>
        private EventHandler _applied;
        private EventHandler _canceled;
        private bool _isCompose;
        private long _bookId;
        /// <summary>
        /// Collects quoted leaf account codes during OnApply; it is cleared at the start of that
        /// step and its trailing comma is trimmed before use.
        /// </summary>
        private StringBuilder _sbAccountCode = new StringBuilder();
        /// <summary>
        /// Set each time OnAccountSubjectCommand opens the subject dialog; the child view model's
        /// Applied and Canceled handlers close it.
        /// </summary>
        private IDialog _dialog;//会计科目对话框
        private long _ComposeId;//合并ID
        private ComposeFullInfo _composeInfo;//合并账套信息
        private AccountBook[] _accountBooks;//来自合并账套的核算账套
        /// <summary>
        /// Filled by GetAccountPeriod only in compose mode, and passed on under "account_period" in
        /// the dictionary that Applied receives.
        /// </summary>
        private List<AccountPeriod> _accountPeriods;

        /// <summary>
        /// 起始会计年列表
        /// </summary>
        public ObservableCollection<SelectItem> AccountRangeBeginYearList
        {
            get { return _accountRangeBeginYearList; }
            set
            {
                if (_accountRangeBeginYearList != value)
                {
                    _accountRangeBeginYearList = value;
                    OnPropertyChanged(() => AccountRangeBeginYearList);
                }
            }
        }

        /// <summary>
        /// 起始会计月列表
        /// </summary>
        public ObservableCollection<SelectItem> AccountRangeBeginMonthList
        {
            get { return _accountRangeBeginMonthList; }
            set
            {
                if (_accountRangeBeginMonthList != value)
                {
                    _accountRangeBeginMonthList = value;
                    OnPropertyChanged(() => AccountRangeBeginMonthList);
                }
            }
        }

        /// <summary>
        /// 结束会计年列表
        /// </summary>
        public ObservableCollection<SelectItem> AccountRangeEndYearList
        {
            get { return _accountRangeEndYearList; }
            set
            {
                if (_accountRangeEndYearList != value)
                {
                    _accountRangeEndYearList = value;
                    OnPropertyChanged(() => AccountRangeEndYearList);
                }
            }
        }

        /// <summary>
        /// 结束会计月列表
        /// </summary>
        public ObservableCollection<SelectItem> AccountRangeEndMonthList
        {
            get { return _accountRangeEndMonthList; }
            set
            {
                if (_accountRangeEndMonthList != value)
                {
                    _accountRangeEndMonthList = value;
                    OnPropertyChanged(() => AccountRangeEndMonthList);
                }
            }
        }

        /// <summary>
        /// 起始会计年
        /// </summary>
        public SelectItem AccountRangeBeginYear
        {
            get { return _accountRangeBeginYear; }
            set
            {
                if (_accountRangeBeginYear != value)
                {
                    _accountRangeBeginYear = value;
                    OnPropertyChanged(() => AccountRangeBeginYear);
                    // A new begin year rebuilds the begin month list, so only months inside the
                    // period span for that year are offered.
                    OnBeginYearSelectChanged(value);
                }
            }
        }

        /// <summary>
        /// 起始会计月
        /// </summary>
        public SelectItem AccountRangeBeginMonth
        {
            get { return _accountRangeBeginMonth; }
            set
            {
                if (_accountRangeBeginMonth != value)
                {
                    _accountRangeBeginMonth = value;
                    OnPropertyChanged(() => AccountRangeBeginMonth);
                }
            }
        }

        /// <summary>
        /// 结束会计年
        /// </summary>
        public SelectItem AccountRangeEndYear
        {
            get { return _accountRangeEndYear; }
            set
            {
                if (_accountRangeEndYear != value)
                {
                    _accountRangeEndYear = value;
                    OnPropertyChanged(() => AccountRangeEndYear);
                    // A new end year rebuilds the end month list in the same way as the begin year
                    // does.
                    OnEndYearSelectChanged(value);
                }
            }
        }

        /// <summary>
        /// 结束会计月
        /// </summary>
        public SelectItem AccountRangeEndMonth
        {
            get { return _accountRangeEndMonth; }
            set
            {
                if (_accountRangeEndMonth != value)
                {
                    _accountRangeEndMonth = value;
                    OnPropertyChanged(() => AccountRangeEndMonth);
                }
            }
        }

        /// <summary>
        /// 单日
        /// </summary>
        public DateTime SingleDate
        {
            get { return _singleDate; }
            set
            {
                if (_singleDate != value)
                {
                    _singleDate = value;
                    OnPropertyChanged(() => SingleDate);
                }
            }
        }

        /// <summary>
        /// 范围起始日期
        /// </summary>
        public DateTime RangeStartDate
        {
            get { return _rangeStartDate; }
            set
            {
                if (_rangeStartDate != value)
                {
                    _rangeStartDate = value;
                    OnPropertyChanged(() => RangeStartDate);
                }
            }
        }

        /// <summary>
        /// 范围结束日期
        /// </summary>
        public DateTime RangeEndDate
        {
            get { return _rangeEndDate; }
            set
            {
                if (_rangeEndDate != value)
                {
                    _rangeEndDate = value;
                    OnPropertyChanged(() => RangeEndDate);
                }
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public DateTime MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    OnPropertyChanged(() => MaxValue);
                }
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public DateTime MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    OnPropertyChanged(() => MinValue);
                }
            }
        }

        /// <summary>
        /// 科目
        /// </summary>
        public string AccountSubject
        {
            get { return _accountSubject; }
            set
            {
                if (_accountSubject != value)
                {
                    _accountSubject = value;
                    OnPropertyChanged(() => AccountSubject);
                }
            }
        }

        /// <summary>
        /// radioButton的GroupName的名称
        /// </summary>
        public string RadioButtonType
        {
            get { return _radioButtonType; }
            set
            {
                // Null is ignored, so once the constructor has set the default the mode always
                // holds a string.
                if (_radioButtonType != value && value != null)
                {
                    _radioButtonType = value;
                    OnPropertyChanged(() => RadioButtonType);
                }
            }
        }

        /// <summary>
        /// 账簿ID
        /// </summary>
        public long BookId
        {
            get { return _bookId; }
            // BookId, ComposeId, IsCompose, ComposeInfo and AccountBooks raise no change
            // notification; they must be set before LoadData, which picks its query from them.
            set { _bookId = value; }
        }

        /// <summary>
        /// 合并ID
        /// </summary>
        public long ComposeId
        {
            get { return _ComposeId; }
            set { _ComposeId = value; }
        }

        #region 事件
        /// <summary>
        /// 应用事件
        /// </summary>
        public event EventHandler Applied
        {
            add { _applied += value; }
            remove { _applied -= value; }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        public event EventHandler Canceled
        {
            add { _canceled += value; }
            remove { _canceled -= value; }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 应用命令
        /// </summary>
        /// 
        public ICommand ApplyCommand
        {
            get { return _applyCommand; }
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// 选择会计科目命令
        /// </summary>
        public ICommand AccountSubjectCommand
        {
            get { return _accountSubjectCommand; }
        }
        #endregion

        /// <summary>
        /// 是否是合并来源的账簿
        /// </summary>
        public bool IsCompose
        {
            get { return _isCompose; }
            set { _isCompose = value; }
        }

        /// <summary>
        /// 合并账套信息
        /// </summary>
        public ComposeFullInfo ComposeInfo
        {
            get { return _composeInfo; }
            set { _composeInfo = value; }
        }

        /// <summary>
        /// 核算账簿集合
        /// </summary>
        public AccountBook[] AccountBooks
        {
            get { return _accountBooks; }
            internal set { _accountBooks = value; }
        }

        /// <summary>
        /// 合并账簿会计区间
        /// </summary>
        public List<AccountPeriod> AccountPeriods
        {
            get { return _accountPeriods; }
            set { _accountPeriods = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AccountBalanceQueryConditionViewModel()
        {
            _applyCommand = new RelayCommand(OnApply);
            _cancelCommand = new RelayCommand(OnCancel);
            _accountSubjectCommand = new RelayCommand(OnAccountSubjectCommand);
            // The dialog starts in single-date mode, and all three dates start at the user's work
            // date; LoadData later pulls them into the period span.
            this.RadioButtonType = "radioButtonType1";
            this.SingleDate = Lorrolor.Security.UserIdentity.Current.UserPreference.WorkDate;
            this.RangeStartDate = Lorrolor.Security.UserIdentity.Current.UserPreference.WorkDate;
            this.RangeEndDate = Lorrolor.Security.UserIdentity.Current.UserPreference.WorkDate;
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        public bool LoadData(AccountBalanceService accountBalanceService)
        {
            _accountBalanceService = accountBalanceService;

            QueryResult<AccountPeriod> queryResult = null;
            // A single book is queried by BookId. A compose book is queried by compose code and
            // every book id; if AccountBooks is null, queryResult stays null and the error branch
            // returns false.
            if(!IsCompose)
            queryResult = _accountBalanceService.Get_MinMaxPeriod(BookId);
            else
            {
                if(AccountBooks!=null)
                    queryResult = _accountBalanceService.Get_MinMaxPeriodForCompose(ComposeInfo.compose_code, AccountBooks.Select(a => a.book_id).ToArray());
            }

            if (queryResult != null && queryResult.IsSuccess && queryResult.HasData)
            {
                AccountPeriod accountPeriod = null;
                if (!IsCompose)
                {
                    // For a single book the first row already carries both min_date and max_date.
                    accountPeriod = ReportHelper.ToList(queryResult.Rows).FirstOrDefault();
                }
                else
                {
                    // For a compose book the per-book rows are merged into one overall span.
                    accountPeriod = GetAccountPeriod(queryResult.Rows);
                }

                // Only max_date is tested for emptiness; min_date is parsed directly and must also
                // be an eight-digit yyyyMMdd string.
                if (accountPeriod != null && !string.IsNullOrEmpty(accountPeriod.max_date))
                {
                    // "20230131" parses to 31 January 2023 at midnight; the time part of both
                    // bounds is therefore 00:00:00.
                    MaxValue = DateTime.ParseExact(accountPeriod.max_date, "yyyyMMdd", CultureInfo.InvariantCulture);
                    MinValue = DateTime.ParseExact(accountPeriod.min_date, "yyyyMMdd", CultureInfo.InvariantCulture);

                    // Separate collections are built so the begin and end combo boxes do not share
                    // items.
                    AccountRangeBeginYearList = GetYearList();
                    AccountRangeEndYearList = GetYearList();

                    // A date outside the span falls back to MinValue, except the range end, which
                    // falls back to MaxValue. For example, with span 2021-01-01 to 2022-12-31 and
                    // work date 2023-03-05, SingleDate and RangeStartDate become 2021-01-01 and
                    // RangeEndDate becomes 2022-12-31.
                    if (SingleDate < MinValue || SingleDate > MaxValue)
                    {
                        SingleDate = MinValue;
                    }
                    if (RangeStartDate < MinValue || RangeStartDate > MaxValue)
                    {
                        RangeStartDate = MinValue;
                    }
                    if (RangeEndDate < MinValue || RangeEndDate > MaxValue)
                    {
                        RangeEndDate = MaxValue;
                    }
                }
                else
                {
                    //不存在最小和最大的会计期间，所以不能打开账表 2014-11-16
                    Resolver.Default.Resolve<IMessageBox>().Show("当前账簿不存在会计区间，请联系管理员核实是否已启用账簿!", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    // False tells the caller the dialog cannot be used; the message box has
                    // already been shown by then.
                    return false;
                }
            }
            else
            {
                //不存在最小和最大的会计期间，所以不能打开账表 2014-11-16
                Resolver.Default.Resolve<IMessageBox>().Show("当前账簿不存在会计区间，请联系管理员核实是否已启用账簿!", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取会计期间
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private AccountPeriod GetAccountPeriod(ObservableCollection<AccountPeriod> rows)
        {
            // Keeps every per-book period for OnApply, then takes the largest max_date and the
            // smallest min_date as strings. Equal-length yyyyMMdd digit strings sort in date
            // order, so "20220131" ranks above "20211231".
            AccountPeriods = ReportHelper.ToList(rows);
            string maxDate = rows.Max(a => a.max_date);
            string minDate = rows.Min(a => a.min_date);
            return new AccountPeriod()
            {
                min_date = minDate,
                max_date = maxDate
            };
        }

        /// <summary>
        /// 获取年度默认的数据集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetYearDefaultList()
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();
            // Builds the fixed years 2018 through 2022 as five items whose text and value match,
            // whatever the period span is.
            for (int i = 2018; i <= 2022; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 获取年度列表的默认数据集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetYearList()
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();

            // With MinValue in 2020 and MaxValue in 2022 this yields "2020", "2021" and "2022".
            // The year-change handlers compare these Value strings against MinValue.Year and
            // MaxValue.Year.
            for (int i = MinValue.Year; i <= MaxValue.Year; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 获取月份默认的数据集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetMonthDefaultList()
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();
            // Months 1 to 12 as unpadded strings.
            for (int i = 1; i < 13; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 起始会计年选值变化
        /// </summary>
        /// <param name="selectItem"></param>
        private void OnBeginYearSelectChanged(SelectItem selectItem)
        {
            // The handler starts from a whole year. It raises the first month when the selected
            // year is MinValue's year and lowers the last month when it is MaxValue's year. Both
            // apply when the span lies in one year: a span from 2022-03 to 2022-08 gives months 3
            // to 8. A null selection gives 1 to 12.
            int monthBegin = 1;
            int monthEnd = 12;

            if (selectItem != null)
            {
                if (selectItem.Value == MinValue.Year.ToString())
                {
                    monthBegin = MinValue.Month;
                }
            }
            if (selectItem != null)
            {
                if (selectItem.Value == MaxValue.Year.ToString())
                {
                    monthEnd = MaxValue.Month;
                }
            }

            AccountRangeBeginMonthList = GetMonthList(monthBegin, monthEnd);
        }

        /// <summary>
        /// 结束会计年选值变化
        /// </summary>
        /// <param name="selectItem"></param>
        private void OnEndYearSelectChanged(SelectItem selectItem)
        {
            // Mirrors OnBeginYearSelectChanged, but fills the end month list.
            int monthBegin = 1;
            int monthEnd = 12;

            if (selectItem != null)
            {
                if (selectItem.Value == MinValue.Year.ToString())
                {
                    monthBegin = MinValue.Month;
                }
            }
            if (selectItem != null)
            {
                if (selectItem.Value == MaxValue.Year.ToString())
                {
                    monthEnd = MaxValue.Month;
                }
            }

            AccountRangeEndMonthList = GetMonthList(monthBegin, monthEnd);
        }

        /// <summary>
        /// 根据左右月份范围获取数据集合
        /// </summary>
        /// <param name="monthBegin"></param>
        /// <param name="monthEnd"></param>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetMonthList(int monthBegin, int monthEnd)
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();
            // Both bounds are inclusive and the items are unpadded strings, such as "3" rather
            // than "03".
            for (int i = monthBegin; i <= monthEnd; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 获取起始月份默认的数据集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetMonthBeginList()
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();
            // Runs from MinValue's month through 12.
            for (int i = MinValue.Month; i < 13; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 获取终止月份默认的数据集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SelectItem> GetMonthEndList()
        {
            ObservableCollection<SelectItem> collection = new ObservableCollection<SelectItem>();
            // Runs from 1 through MaxValue's month.
            for (int i = 1; i <= MaxValue.Month; i++)
            {
                collection.Add(new SelectItem() { Text = i.ToString(), Value = i.ToString() });
            }

            return collection;
        }

        /// <summary>
        /// 应用操作
        /// </summary>
        private void OnApply()
        {
            // This dictionary is the payload handed to Applied. It holds start_date and end_date
            // as yyyyMMdd, date_type, account_code, and account_period in compose mode.
            Dictionary<string, object> dicDates = new Dictionary<string, object>();

            // 处理科目代码空的情况
            if (AccountSubject == null)
            {
                // Turning null into an empty string lets the later Split and IsNullOrEmpty checks
                // run without a null value.
                AccountSubject = "";
            }

            switch (RadioButtonType)
            {
                case ("radioButtonType1"):
                    // Single-date mode starts at the first day of SingleDate's month, raised to
                    // MinValue when that is earlier, and ends at SingleDate. With SingleDate
                    // 2022-05-17 and MinValue 2022-05-10, the first of the month (2022-05-01) is
                    // earlier, so the result is start 20220510 and end 20220517.
                    string year = SingleDate.Year.ToString();
                    string month = SingleDate.Month.ToString();

                    // Padding the month to two digits keeps the concatenated text in the
                    // eight-digit yyyyMMdd form that ParseExact needs.
                    if (month.Length == 1)
                    {
                        month = "0" + month;
                    }

                    DateTime inputDate = DateTime.ParseExact(year + month + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                    if (inputDate < MinValue)
                    {
                        dicDates.Add("start_date", MinValue.ToString("yyyyMMdd"));
                    }
                    else
                    {
                        dicDates.Add("start_date", inputDate.ToString("yyyyMMdd"));
                    }

                    dicDates.Add("end_date", SingleDate.ToString("yyyyMMdd"));

                    break;
                case ("radioButtonType2"):
                    // Range mode sends both dates unchanged after an order check; returning here
                    // means Applied is not raised.
                    if (RangeStartDate > RangeEndDate)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("开始日期不能大于结束日期", "提示");                        
                        return;
                    }

                    dicDates.Add("start_date", RangeStartDate.ToString("yyyyMMdd"));                    
                    dicDates.Add("end_date", RangeEndDate.ToString("yyyyMMdd"));
                    break;
                case ("radioButtonType3"):
                    // Accounting-period mode needs all four selections; each missing one shows its
                    // own message and stops without raising Applied.
                    if (AccountRangeBeginYear == null)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("请选择起始会计年", "提示");
                        return;
                    }

                    if (AccountRangeBeginMonth == null)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("请选择起始会计月", "提示");
                        return;
                    }

                    if (AccountRangeEndYear == null)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("请选择终止会计年", "提示");
                        return;
                    }

                    if (AccountRangeEndMonth == null)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("请选择终止会计月", "提示");
                        return;
                    }

                    // Each selected item's ToString() supplies the year or month text for the
                    // dates built below.
                    string BeginYear = AccountRangeBeginYear.ToString();
                    string EndYear = AccountRangeEndYear.ToString();
                    string BeginMonth = AccountRangeBeginMonth.ToString();
                    string EndMonth = AccountRangeEndMonth.ToString();

                    // Single-digit months are padded so that year, month and "01" join into eight
                    // digits.
                    if (BeginMonth.Length == 1)
                    {
                        BeginMonth = "0" + BeginMonth;
                    }

                    if (EndMonth.Length == 1)
                    {
                        EndMonth = "0" + EndMonth;
                    }

                    string start = BeginYear + BeginMonth + "01";
                    string end = EndYear + EndMonth + "01"; // 结束月直接上会计月加 1

                    DateTime startDate = DateTime.ParseExact(start, "yyyyMMdd", CultureInfo.InvariantCulture);
                    // The end becomes the last second of the end month. For 2022/02, the parse
                    // gives 2022-02-01, adding a month gives 2022-03-01, and subtracting one
                    // second gives 2022-02-28 23:59:59.
                    DateTime endDate = DateTime.ParseExact(end, "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).AddSeconds(-1);

                    // The start of the begin month is compared with the end of the end month, so
                    // choosing the same month for both passes.
                    if (startDate > endDate)
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show("开始日期不能大于结束日期", "提示");
                        return;
                    }

                    // A start before the earliest period is raised to MinValue.
                    if (startDate < MinValue)
                    {
                        dicDates.Add("start_date", MinValue.ToString("yyyyMMdd"));
                    }
                    else
                    {
                        dicDates.Add("start_date", startDate.ToString("yyyyMMdd"));
                    }

                    // 结束月份超出最大月份
                    if (endDate > MaxValue)
                    {
                        dicDates.Add("end_date", MaxValue.ToString("yyyyMMdd"));
                    }
                    else
                    {
                        dicDates.Add("end_date", endDate.ToString("yyyyMMdd"));
                    }

                    break;

                default:
                    // Any unrecognized mode uses SingleDate for both ends.
                    dicDates.Add("start_date", SingleDate.ToString("yyyyMMdd"));
                    dicDates.Add("end_date", SingleDate.ToString("yyyyMMdd"));
                    break;
            }

            // Passes the mode name through so the receiver knows which condition produced the
            // dates.
            dicDates.Add("date_type", RadioButtonType);

            // The builder is a field shared with GetLastAccount, so it is cleared here on every
            // apply.
            _sbAccountCode.Clear();

            // Once the subject dialog has been opened, codes are expanded from its view model's
            // tree. Otherwise they are looked up through the service.
            if (_accountSubjectSelectDialogViewModel != null)
            {
                // 1、如果是通过左侧列表的方式过来,则只需要循环 string[],再遍历所有它的叶子节点,而不需要看右侧显示列表
                if (_accountSubjectSelectDialogViewModel._accountSubjectViewModelList != null)
                {
                    var codeList = this.AccountSubject.Split(',');

                    if (codeList != null && codeList.Length > 0)
                    {
                        foreach (var code in codeList)
                        {
                            if (!string.IsNullOrEmpty(code))
                            {
                                // A code must match a dialog entry exactly; an unmatched code adds
                                // nothing. GetLastAccount appends every leaf under the match, or
                                // the match itself when it has no children.
                                var vm = _accountSubjectSelectDialogViewModel._accountSubjectViewModelList.Find(p => p.AccountCode.Equals(code));
                                if (vm != null)
                                {
                                    GetLastAccount(vm);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // 2、如果是不通过左侧列表窗口的方式,而是直接输入,那么需要循环 string[],再从完整的科目列表中找到它的数据,再遍历叶子节点
                if (!string.IsNullOrEmpty(this.AccountSubject))
                {
                    // Loads the full subject list, either for one book or for all compose books; a
                    // failed or empty result leaves account_code empty.
                    QueryResult<AccountSubject> result = null;
                    if (!IsCompose)
                    {
                        result = _accountBalanceService.Get_ElementMessage(BookId);
                    }
                    else
                    {
                        if (AccountBooks != null)
                        {
                            result = _accountBalanceService.Get_ElementMessageForCompose(ComposeInfo.compose_code, AccountBooks.Select(a => a.book_id).ToArray());
                        }
                    }

                    if (result != null && result.IsSuccess && result.Rows.Count > 0)
                    {
                        var codes = this.AccountSubject.Split(',');

                        if (codes != null && codes.Length > 0)
                        {
                            foreach (var code in codes)
                            {
                                if (!string.IsNullOrEmpty(code))
                                {
                                    // Uses prefix matching: typing "1002" picks up every leaf
                                    // whose code starts with it, such as "100201" and "100202",
                                    // and "1002" itself when it is a leaf.
                                    var leafSubjects = ReportHelper.ToList(result.Rows).FindAll(p => p.accountelement_code.StartsWith(code) && p.isleaf == 1);
                                    if (leafSubjects != null)
                                    {
                                        foreach (var j in leafSubjects)
                                        {
                                            // Each code is quoted and followed by a comma, so the
                                            // builder reads '100201','100202', at this point.
                                            _sbAccountCode.Append("'").Append(j.accountelement_code).Append("'").Append(",");
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            if (_sbAccountCode.Length > 0)
            {
                // Dropping the final comma leaves '100201','100202'; when nothing matched the
                // value stays an empty string.
                _sbAccountCode = _sbAccountCode.Remove(_sbAccountCode.Length - 1, 1);
            }
            dicDates.Add("account_code", _sbAccountCode.ToString());

            if (IsCompose)
                dicDates.Add("account_period", AccountPeriods);

            if (_applied != null)
            {
                // The dictionary is passed as the sender rather than this, so subscribers read the
                // query conditions from the sender argument.
                _applied(dicDates, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 递归科目列表窗口的 VM 对象，查找最后一级节点
        /// </summary>
        /// <param name="accountSubjectViewModel"></param>
        private void GetLastAccount(AccountSubjectViewModel accountSubjectViewModel)
        {
            // Walks the tree depth-first and appends only childless nodes, in child order, so
            // selecting a parent contributes all of its descendant leaves.
            if (accountSubjectViewModel.Children.Count > 0)
            {
                foreach (var item in accountSubjectViewModel.Children)
                {
                    // 递归
                    GetLastAccount(item);
                }
            }
            else
            {
                _sbAccountCode.Append("'").Append(accountSubjectViewModel.AccountCode).Append("'").Append(",");
            }
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        private void OnCancel()
        {
            if (_canceled != null)
            {
                // Unlike OnApply, cancel passes this view model as the sender.
                _canceled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 选择会计科目命令
        /// </summary>
        private void OnAccountSubjectCommand()
        {
            // One child view model is reused across openings and by OnApply; its book or compose
            // settings are refreshed on every opening.
            if (_accountSubjectSelectDialogViewModel == null)
            {
                _accountSubjectSelectDialogViewModel = new AccountSubjectSelectDialogViewModel();
            }

            if (IsCompose)
            {
                _accountSubjectSelectDialogViewModel.IsCompose = IsCompose;
                _accountSubjectSelectDialogViewModel.ComposeInfo = ComposeInfo;
                _accountSubjectSelectDialogViewModel.AccountBooks = AccountBooks;
            }
            else
            {
                _accountSubjectSelectDialogViewModel.BookId = BookId;
            }

            // The child receives the current AccountSubject text and the same service before the
            // dialog is shown.
            _accountSubjectSelectDialogViewModel.LoadData(this.AccountSubject, _accountBalanceService);

            // The dialog is looked up by a key built from this type's full name.
            _dialog = Resolver.Default.Resolve<IDialogManager>().CreateOrOpenDialog(string.Format("DIALOG_{0}", GetType().FullName));
            // Removing the handlers before adding them keeps exactly one subscription each on the
            // reused child, so a later opening does not close the dialog twice.
            _accountSubjectSelectDialogViewModel.Applied -= new EventHandler(_accountSubjectSelectDialogViewModel_Applied);
            _accountSubjectSelectDialogViewModel.Canceled -= new EventHandler(_accountSubjectSelectDialogViewModel_Canceled);
            _accountSubjectSelectDialogViewModel.Applied += new EventHandler(_accountSubjectSelectDialogViewModel_Applied);
            _accountSubjectSelectDialogViewModel.Canceled += new EventHandler(_accountSubjectSelectDialogViewModel_Canceled);
            _dialog.DataContext = _accountSubjectSelectDialogViewModel;
            // Width and height are pinned to 400 by 530 and resizing is turned off.
            _dialog.Width = 400;
            _dialog.Height = 530;
            _dialog.MinWidth = 400;
            _dialog.MinHeight = 530;
            _dialog.MaxWidth = 400;
            _dialog.MaxHeight = 530;
            _dialog.ResizeMode = ResizeMode.NoResize;
            _dialog.Title = "科目代码";
            // ShowDialog returns once one of the child handlers below closes the dialog.
            _dialog.ShowDialog();
        }

        private void _accountSubjectSelectDialogViewModel_Canceled(object sender, EventArgs e)
        {
            _dialog.Close();
        }

        private void _accountSubjectSelectDialogViewModel_Applied(object sender, EventArgs e)
        {
            // The child passes its result as the sender; its ToString() text becomes
            // AccountSubject, which OnApply later splits on commas.
            AccountSubject = sender.ToString();
            _dialog.Close();
        }
    }
}
