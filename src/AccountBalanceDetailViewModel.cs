/*
 * Drives a dialog that lists detail ledger rows for one account over a date range, for a single
 * book or for a merged set of books. The constructor reads a parameter dictionary, and its setters
 * build the book, account and date-range display text. InitLogic must follow, given the grid: it
 * adds the date picker, query button and column selector, creates the service and runs the first
 * query. Each query reads its dates back from those elements, calls the service on a background
 * task and replaces the grid rows on the UI thread. Double-clicking a row with a voucher number
 * opens the voucher dialog.
 */
using Lorrolor.Components.AccountBalance;
using Lorrolor.Controls;
using Lorrolor.Controls.Business;
using Lorrolor.Controls.Data;
using Lorrolor.Controls.Report;
using Lorrolor.Core;
using Lorrolor.Data.Cache;
using Lorrolor.Logging;
using Lorrolor.Models;
using Lorrolor.Security;
using Lorrolor.Utils;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorrolor.Components.AccountBalance
{
    [Dialog(Code = "Lorrolor.Components.AccountBalance.AccountBalanceDetail", TypeName = "Lorrolor.Components.AccountBalance.AccountBalanceDetailDialog,Lorrolor.Components.AccountBalance")]
    public class AccountBalanceDetailViewModel : DialogViewModel
    {
        #region public event System.EventHandler DisposeControl
        public event System.EventHandler DisposeControl;
        #endregion

        /// <summary>
        /// Created in InitLogic, so any query that runs before that call has no service to use.
        /// </summary>
        private AccountBalanceService service = null;
        /// <summary>
        /// Holds the plain "code name" of the book apart from BookFullName, so each single-book
        /// query rebuilds the title with a fresh row count instead of appending to the previous
        /// title.
        /// </summary>
        private string _caBookFullName;
        /// <summary>
        /// The grid passed to InitLogic. The column handler and CellDoubleClick both read it, so
        /// neither works before InitLogic has run.
        /// </summary>
        private System.Windows.Controls.DataGrid _dataGrid;
        #region public Lorrolor.Controls.ILorrolorReport LorrolorReport
        private Lorrolor.Controls.ILorrolorReport _LorrolorReport = null;
        public Lorrolor.Controls.ILorrolorReport LorrolorReport
        {
            get
            {
                return _LorrolorReport;
            }

            set
            {
                _LorrolorReport = value;
            }
        }
        #endregion
        #region public ICommand QueryCommand
        private readonly System.Windows.Input.ICommand query;
        public ICommand QueryCommand
        {
            get { return this.query; }
        }

        #endregion
        #region public LorrolorReportMetaData ReportMetaData
        private LorrolorReportMetaData reportMetaData;
        public LorrolorReportMetaData ReportMetaData
        {
            get
            {
                return this.reportMetaData;
            }
            set
            {
                this.reportMetaData = value;
            }

        }
        #endregion
        #region public ObservableCollection<object> ActionButtonItems
        private ObservableCollection<object> _ActionButtonItems;

        public ObservableCollection<object> ActionButtonItems
        {
            get { return this._ActionButtonItems; }
            set
            {
                // Raising the change matters because InsertQueryElements creates this collection
                // lazily, possibly after the view has already bound to a null value.
                this._ActionButtonItems = value;
                OnPropertyChanged(() => ActionButtonItems);
            }
        }
        #endregion

        #region public ObservableCollection<object> TitleElements
        private ObservableCollection<object> _TitleElements;
        public ObservableCollection<object> TitleElements
        {
            get { return this._TitleElements; }
            set
            {
                this._TitleElements = value;
                OnPropertyChanged(() => TitleElements);
            }
        }
        #endregion

        #region public HugeObservableCollection<AccountBalanceDetailDataGridViewModel> DataGridItemsSource
        /// <summary>
        /// Set to an empty collection in the constructor and not replaced by queries. Queries clear
        /// and refill this same instance on the UI thread.
        /// </summary>
        private HugeObservableCollection<AccountBalanceDetailDataGridViewModel> _DataGridItemsSource;

        public HugeObservableCollection<AccountBalanceDetailDataGridViewModel> DataGridItemsSource
        {
            get { return _DataGridItemsSource; }
            set
            {
                _DataGridItemsSource = value;
                OnPropertyChanged(() => DataGridItemsSource);
            }
        }
        #endregion
        #region public bool IsLastAccountCode
        private bool _IsLastAccountCode;
        public bool IsLastAccountCode
        {
            get
            {
                return _IsLastAccountCode;
            }
            set
            {
                _IsLastAccountCode = value;
            }
        }
        #endregion

        #region public string BookFullName
        private string _BookFullName;
        public string BookFullName
        {
            get
            {
                return this._BookFullName;
            }
            set
            {
                this._BookFullName = value;
                this.OnPropertyChanged("BookFullName");
            }
        }
        #endregion

        #region public string InBookId
        private string _InBookId;
        public string InBookId
        {
            get
            {
                return this._InBookId;
            }
            set
            {
                this._InBookId = value;
                // Looks the book up in the cache, and when it is found the title becomes "code
                // name": code A1 and name Main give "A1 Main". An empty id or an unknown book
                // leaves the earlier title and cached name as they were.
                if (!string.IsNullOrEmpty(value))
                {
                    var book = CacheReader.AccountBook.Get(value);
                    if (book != null)
                    {
                        string fullName = string.Format("{0} {1}", book.book_code, book.book_name);
                        this.BookFullName = fullName;
                        this._caBookFullName = fullName;
                    }

                }
                this.OnPropertyChanged("InBookId");
            }
        }
        #endregion

        #region public string DateRange
        private string _DateRange;
        public string DateRange
        {
            get
            {
                return this._DateRange;
            }
            set
            {
                this._DateRange = value;
                this.OnPropertyChanged("DateRange");
            }
        }
        #endregion

        #region public string InBeginDate
        private string _InBeginDate;
        public string InBeginDate
        {
            get
            {
                return this._InBeginDate;
            }
            set
            {
                this._InBeginDate = value;
                // Expects a yyyyMMdd string. The first eight characters are cut into yyyy-MM-dd
                // and replace the @@ marker, which leaves ** for InEndDate to fill, so this setter
                // must run before InEndDate's. A value shorter than eight characters throws
                // ArgumentOutOfRangeException.
                if (!string.IsNullOrEmpty(value))
                    this.DateRange = "@@ 至 **".Replace("@@", string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(4, 2), value.Substring(6, 2)));
                this.OnPropertyChanged("InBeginDate");
            }
        }
        #endregion

        #region public string InEndDate
        private string _InEndDate;
        public string InEndDate
        {
            get
            {
                return this._InEndDate;
            }
            set
            {
                this._InEndDate = value;
                // Fills the ** marker that InBeginDate left. "AAAA-BB-CC 至 **" with end value
                // "DDDDEEFF" becomes "AAAA-BB-CC 至 DDDD-EE-FF". If DateRange is still null the end
                // date is not shown, and once the marker is gone a later end date changes nothing.
                if (!string.IsNullOrEmpty(value) && DateRange != null)
                    this.DateRange = DateRange.Replace("**", string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(4, 2), value.Substring(6, 2)));
                this.OnPropertyChanged("InEndDate");
            }
        }
        #endregion

        #region public string AccountFullName
        private string _AccountFullName;
        public string AccountFullName
        {
            get
            {
                return this._AccountFullName;
            }
            set
            {
                this._AccountFullName = value;
                this.OnPropertyChanged("AccountFullName");
            }
        }
        #endregion

        #region public string InAccountelementCode
        private string _InAccountelementCode;
        public string InAccountelementCode
        {
            get
            {
                return this._InAccountelementCode;
            }
            set
            {
                this._InAccountelementCode = value;
                // Starts the display text as "code:**" so that InAccountelementName can put its
                // name into the ** marker; code 1001 gives "1001:**". Setting the code again drops
                // any name already shown.
                this.AccountFullName = "{code}:**".Replace("{code}", value);
                this.OnPropertyChanged("InAccountelementCode");
            }
        }
        #endregion

        #region public string InAccountelementName
        private string _InAccountelementName;
        public string InAccountelementName
        {
            get
            {
                return this._InAccountelementName;
            }
            set
            {
                this._InAccountelementName = value;
                // Needs AccountFullName to be set first, and the constructor does this by
                // assigning the code before the name. With "1001:**" and name Cash the result is
                // "1001:Cash". After the marker is replaced, a later name is not applied.
                this.AccountFullName = this.AccountFullName.Replace("**", value);
                this.OnPropertyChanged("InAccountelementName");
            }
        }
        #endregion
        #region 合大账数据逻辑属性

        /// <summary>
        /// Selects the query path in OnQuery. The merged-books constructor sets it to true.
        /// </summary>
        private bool _IsCompose;
        /// <summary>
        /// 是否合大帐数据查询
        /// </summary>
        public bool IsCompose
        {
            get { return this._IsCompose; }
            set
            {
                this._IsCompose = value;
                OnPropertyChanged(() => IsCompose);
            }
        }


        #endregion

        #region public AccountBalanceDetailViewModel(IDictionary<string, object> parms)
        /// <summary>
        /// Each missing or null parameter becomes an empty string, which the setters skip when they
        /// build display text. The order of assignments matters: the account code comes before its
        /// name, and the begin date before the end date, so the ** markers are filled in turn.
        /// InIsLastCode is cast directly to bool, so a value that is not a bool throws
        /// InvalidCastException.
        /// </summary>
        public AccountBalanceDetailViewModel(IDictionary<string, object> parms)
        {
            object value;
            parms.TryGetValue("InBookId", out value);
            InBookId = value == null ? string.Empty : value.ToString();

            parms.TryGetValue("InAccountelementCode", out value);
            InAccountelementCode = value == null ? string.Empty : value.ToString();

            parms.TryGetValue("InAccountelementName", out value);
            InAccountelementName = value == null ? string.Empty : value.ToString();

            parms.TryGetValue("InBeginDate", out value);
            InBeginDate = value == null ? string.Empty : value.ToString();

            parms.TryGetValue("InEndDate", out value);
            InEndDate = value == null ? string.Empty : value.ToString();

            parms.TryGetValue("InIsLastCode", out value);
            IsLastAccountCode = value != null && (bool)value;

            // The command only calls OnQuery, which depends on the service and query elements that
            // InitLogic creates.
            this.query = new RelayCommand(this.OnQuery);
            _DataGridItemsSource = new HugeObservableCollection<AccountBalanceDetailDataGridViewModel>();
        }
        #endregion
        #region public AccountBalanceDetailViewModel(IDictionary<string, object> parms, ComposeFullInfo composeInfo, AccountBook[] accountBooks, string[] bookIds)
        /// <summary>
        /// Runs the single-book constructor first, so book, account and dates come from parms. It
        /// then switches to merged-book mode by writing the field directly, which raises no change
        /// notification. Only QueryCompose uses the three compose values.
        /// </summary>
        public AccountBalanceDetailViewModel(IDictionary<string, object> parms, ComposeFullInfo composeInfo, AccountBook[] accountBooks, string[] bookIds) : this(parms)
        {
            this._IsCompose = true;
            _composeInfo = composeInfo;
            _composeAccountBooks = accountBooks;
            _composeBookIds = bookIds;
        }
        #endregion

        #region public void InitLogic(DataGrid datagrid)
        /// <summary>
        /// Builds the query bar and runs the first query, and must be called once the grid exists.
        /// Elements are added in the order date range, query button, column selector. GetQueryParam
        /// finds the picker by type and SetUserIdentity finds the selector by type, not by
        /// position.
        /// </summary>
        public void InitLogic(System.Windows.Controls.DataGrid datagrid)
        {
            this._dataGrid = datagrid;

            DateTime workDate = UserIdentity.Current.UserPreference.WorkDate;
            LorrolorRangeDatePickerLogic rangeDate = new LorrolorRangeDatePickerLogic() { LabelContent = "日期范围" };
            // An empty begin or end parameter falls back to the user's work date. A non-empty one
            // must match yyyyMMdd exactly, or ParseExact throws FormatException.
            if (string.IsNullOrEmpty(this.InBeginDate))
            {
                rangeDate.StartDate = workDate;
            }
            else
            {
                DateTime start = DateTime.ParseExact(InBeginDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                rangeDate.StartDate = start;
            }
            if (string.IsNullOrEmpty(this.InEndDate))
                rangeDate.EndDate = workDate;
            else
            {
                DateTime end = DateTime.ParseExact(InEndDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                rangeDate.EndDate = end;

            }

            this.InsertQueryElements(rangeDate);
            LorrolorActionButtonLogic actionButtonLogic = new LorrolorActionButtonLogic() { ButtonName = "查询", ClickCommand = this.QueryCommand };
            this.InsertQueryElements(actionButtonLogic);

            LorrolorComboBoxLogic logic = new LorrolorComboBoxLogic() { LabelContent = "隐藏列" };
            logic.SelectionModel = EnumSelectionModel.Multiple;
            logic.DisplayName = "Text";
            logic.DisplayColumnNames = "Text";
            // Removing the handler before adding it keeps a single subscription of it on the
            // control parameter.
            logic.ControlParam.OnPropertyValueChanged -= ControlParam_OnPropertyValueChanged;
            logic.ControlParam.OnPropertyValueChanged += ControlParam_OnPropertyValueChanged;
            logic.ItemsSource = GetHideColumn();
            List<SelectItem> list = new List<SelectItem>();
            // Restores the selection that SetUserIdentity saved as comma-separated Data values.
            // Each stored value is matched against the column items and unmatched values are
            // dropped, so "A,B,X" with only A and B defined restores two items.
            string value = UserIdentity.Current.UserPreference.GetSection("LorrolorViewSectionKey").GetValue<string>("Key1");
            if (!string.IsNullOrEmpty(value))
            {
                var sArray = value.Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    var s = (logic.ItemsSource as List<SelectItem>).Find(f => f.Data.ToString().Equals(sArray[i]));
                    if (s != null)
                        list.Add(s);
                }
            }
            logic.CheckedItems = list;
            this.InsertQueryElements(logic);
            // The service is created just before the first query because OnQuery uses it on a
            // background task.
            service = new AccountBalanceService();
            OnQuery();
        }

        #endregion

        #region private void ControlParam_OnPropertyValueChanged(object sender, object checkedItems)
        /// <summary>
        /// Shows or collapses two fixed groups of grid columns by position, so these indexes must
        /// follow the grid's column layout. Checked items mark the columns to show. None collapses
        /// both groups, a single QuantityColumn or OriColumn item shows only that group, and any
        /// other case, such as both items checked, shows both groups. The cast expects the event to
        /// pass a List&lt;SelectItem&gt;.
        /// </summary>
        private void ControlParam_OnPropertyValueChanged(object sender, object checkedItems)
        {
            int[] quantityColumns = new int[] { 10, 13, 17 };
            int[] oriColumns = new int[] { 11, 14, 18 };
            if ((checkedItems as List<SelectItem>).Count == 0)
            {
                quantityColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Collapsed);
                oriColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Collapsed);
            }
            else if ((checkedItems as List<SelectItem>).Count == 1 && (checkedItems as List<SelectItem>)[0].Data.Equals(AccountBalanceDetailColumnEnum.QuantityColumn.ToString()))
            {
                quantityColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Visible);
                oriColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Collapsed);
            }
            else if ((checkedItems as List<SelectItem>).Count == 1 && (checkedItems as List<SelectItem>)[0].Data.Equals(AccountBalanceDetailColumnEnum.OriColumn.ToString()))
            {
                oriColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Visible);
                quantityColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Collapsed);
            }
            else
            {
                quantityColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Visible);
                oriColumns.ForEach(n => this._dataGrid.Columns[n].Visibility = System.Windows.Visibility.Visible);
            }
        }

        #endregion

        #region public void InsertQueryElements(object element, int index = -1)
        /// <summary>
        /// An index of -1 appends. An empty collection also appends whatever index is passed. Any
        /// other index inserts at that position and throws ArgumentOutOfRangeException when it is
        /// past the end.
        /// </summary>
        public void InsertQueryElements(object element, int index = -1)
        {
            if (this.ActionButtonItems == null)
            {
                this.ActionButtonItems = new ObservableCollection<object>();
            }
            if (this.ActionButtonItems.Count == 0 || index == -1)
            {
                this.ActionButtonItems.Add(element);
            }
            else
                this.ActionButtonItems.Insert(index, element);
        }

        #endregion

        #region public void InsertTitleElements(object element,int index = -1)
        /// <summary>
        /// Follows the same index rules as InsertQueryElements, applied to the title area
        /// collection.
        /// </summary>
        public void InsertTitleElements(object element, int index = -1)
        {
            if (this.TitleElements == null)
            {
                this.TitleElements = new ObservableCollection<object>();
            }
            if (this.TitleElements.Count == 0 || index == -1)
            {
                this.TitleElements.Add(element);
            }
            else
                this.TitleElements.Insert(index, element);
        }

        #endregion

        #region 控件操作 public void SetUserIdentity()
        /// <summary>
        /// Saves the selector's checked items as their Data values joined by commas, so items A and
        /// B give "A,B". The trailing comma left by the loop is trimmed, and an empty selection
        /// stores an empty string. It returns without saving if no selector exists, and it needs
        /// ActionButtonItems from InitLogic.
        /// </summary>
        public void SetUserIdentity()
        {
            string value = string.Empty;

            LorrolorComboBoxLogic controller = this.ActionButtonItems.FirstOrDefault(f => f is LorrolorComboBoxLogic) as LorrolorComboBoxLogic;
            if (controller == null)
                return;
            foreach (SelectItem item in controller.CheckedItems)
            {
                value = value + item.Data.ToString() + ",";
            }
            UserIdentity.Current.UserPreference.GetSection("LorrolorViewSectionKey").SetValue("Key1", value.TrimEnd(','));
        }
        #endregion

        #region private void ComboxControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        private void ComboxControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

        #region private List<SelectItem> GetHideColumn()
        private List<SelectItem> GetHideColumn()
        {
            return SelectItemHelper.ToSelectItem<AccountBalanceDetailColumnEnum>();
        }
        #endregion

        #region 业务操作 private void OnQuery()
        /// <summary>
        /// Routes to the merged-book or single-book query according to IsCompose. Both paths refill
        /// the same grid collection and title property.
        /// </summary>
        private void OnQuery()
        {
            if (!IsCompose)
                QueryNormal();
            else
                QueryCompose();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void QueryNormal()
        {
            // The service call runs on a background task so the dialog stays responsive while rows
            // load.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dictionary<string, object> queryParm = GetQueryParam();
                    List<AccountBalanceDetailDataGridViewModel> list = service.Search_Account_Balance_Detail(queryParm);

                    // Grid and title changes are posted to the UI thread through the dispatcher
                    // because the collection is bound to the view. Clear then AddRange replaces
                    // every row. The title is rebuilt from the cached book name, so 25 rows give
                    // "A1 Main 共计25条科目明细账记录".
                    Resolver.Default.Resolve<IDispatcher>().BeginInvoke(new Action(() =>
                    {
                        this.DataGridItemsSource.Clear();
                        this.DataGridItemsSource.AddRange(list);
                        this.BookFullName = string.Format("{0} 共计{1}条科目明细账记录", this._caBookFullName, DataGridItemsSource.Count);
                    }));


                }
                catch (Exception ex)
                {
                    // A failure while building parameters or calling the service is logged and
                    // shown as a two-second error toast, and the grid keeps its earlier rows.
                    Log.Default.Error("查询科目明细账数据异常", ex);
                    this.ShowToast(string.Format("报表查询发生异常：{0}", ex.Message), ToastMode.Error, 2 * 1000);
                }

            });
        }

        /// <summary>
        /// 合大账查询
        /// </summary>
        private void QueryCompose()
        {
            // Ignores the request while a busy state is shown, so merged queries do not overlap.
            // The finally block clears the busy state whether the query succeeds or fails.
            if (this.IsBusy)
                return;
            this.ShowBusy();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dictionary<string, object> queryParm = GetQueryParam();
                    // Reuses the single-book parameters, adds the compose code and replaces
                    // InBookId with every book id joined by commas, so ids a and b give "a,b".
                    queryParm["InComposeCode"] = _composeInfo.compose_code;

                    queryParm["InBookId"] = string.Join(",", _composeBookIds.ToArray());

                    List<AccountBalanceDetailDataGridViewModel> result = service.Search_Account_Balance_DetailForCompose(queryParm, _composeInfo, _composeAccountBooks);

                    Resolver.Default.Resolve<IDispatcher>().BeginInvoke(new Action(() =>
                    {
                        this.DataGridItemsSource.Clear();
                        this.DataGridItemsSource.AddRange(result);
                        // The title uses the compose name rather than the single book name.
                        this.BookFullName = string.Format("{0} 共计{1}条科目明细账记录", this._composeInfo.compose_name, DataGridItemsSource.Count);
                    }));
                }
                catch (Exception ex)
                {
                    Log.Default.Error("查询科目合大账明细账数据异常", ex);

                    this.ShowToast(string.Format("报表查询发生异常：{0}", ex.Message), ToastMode.Error, 2 * 1000);
                }
                finally
                {
                    this.CloseAllBusy();
                }
            });
        }

        #endregion

        #region private void SpreadSheet_CellDoubleClick(int row)
        /// <summary>
        /// Reads voucher data from report cells rather than grid rows, and an empty amount cell
        /// opens nothing. A missing year, month or day becomes 0, and a one-digit month or day gets
        /// a leading zero: month 3 and day 7 give "-03-07", and all three missing give "0-00-00".
        /// The amount cell's text is also parsed as the voucher number, which falls back to 0 if it
        /// is not a whole number.
        /// </summary>
        private void SpreadSheet_CellDoubleClick(int row)
        {
            object value = this.LorrolorReport.GetCellValue(row, ReportHelper.ToColumn("金额"));
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("InBookId", this.InBookId);
                object iFiscalYear = this.LorrolorReport.GetCellValue(row, ReportHelper.ToColumn("会计年"));
                object iFiscalMonth = this.LorrolorReport.GetCellValue(row, ReportHelper.ToColumn("会计月"));
                object iDay = this.LorrolorReport.GetCellValue(row, ReportHelper.ToColumn("日查看凭证"));
                if (iFiscalYear == null)
                { iFiscalYear = 0; }
                if (iFiscalMonth == null)
                {
                    iFiscalMonth = 0;
                }
                if (iDay == null)
                {
                    iDay = 0;
                }
                string filYear = iFiscalYear.ToString();
                string filMonth = iFiscalMonth.ToString();
                if (filMonth.Length == 1)
                {
                    filMonth = "0" + filMonth;
                }
                string filDay = iDay.ToString();
                if (filDay.Length == 1)
                {
                    filDay = "0" + filDay;

                }
                string vocregDay = string.Format("{0}-{1}-{2}", filYear, filMonth, filDay);
                parm.Add("InWhere", vocregDay);

                parm.Add("InShowModel", 0);
                long result;
                long.TryParse(value.ToString(), out result);
                parm.Add("InVoucherNo", result);
                parm.Add("Action", "Resource");

                // Gets the voucher dialog from the dialog manager with the assembled parameters,
                // and shows it with manual sizing and resizing turned off.
                var window = Lorrolor.Core.Resolver.Default.Resolve<Lorrolor.Core.IDialogManager>().CreateOrOpenDialog("AccountingManagement.Voucher", "Lorrolor.Components.AccountBalance.VoucherAddDialog,Lorrolor.Components.AccountBalance", parm);
                window.Title = "会计凭证新增";
                window.SizeToContent = SizeToContent.Manual;
                window.ResizeMode = ResizeMode.NoResize;
                window.Plugin = null;
                window.ShowDialog();
            }
        }

        #endregion

        #region public void CellDoubleClick()
        /// <summary>
        /// Opens the voucher behind the selected grid row, and does nothing when there is no
        /// selection or the row has no voucher number. The row's own book id takes precedence over
        /// InBookId, so a merged-query row opens in its own book. Month and day are padded to two
        /// digits, and a voucher number that does not parse as a long is passed as 0.
        /// </summary>
        public void CellDoubleClick()
        {
            AccountBalanceDetailDataGridViewModel selectModel = this._dataGrid.SelectedItem as AccountBalanceDetailDataGridViewModel;
            if (selectModel == null)
                return;
            if (!string.IsNullOrEmpty(selectModel.Voucher_No))
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("InBookId", string.IsNullOrEmpty(selectModel.Book_Id) ? this.InBookId : selectModel.Book_Id);
                string filYear = selectModel.Fiscal_Year;
                string filMonth = selectModel.Fiscal_Month;
                if (filMonth.Length == 1)
                {
                    filMonth = "0" + filMonth;
                }
                string filDay = selectModel.Day;
                if (filDay.Length == 1)
                {
                    filDay = "0" + filDay;

                }
                string vocregDay = string.Format("{0}-{1}-{2}", filYear, filMonth, filDay);
                parm.Add("InWhere", vocregDay);


                parm.Add("InShowModel", 0);
                long result;
                long.TryParse(selectModel.Voucher_No, out result);
                parm.Add("InVoucherNo", result);
                parm.Add("Action", "Resource");


                var window = Lorrolor.Core.Resolver.Default.Resolve<Lorrolor.Core.IDialogManager>().CreateOrOpenDialog("AccountingManagement.Voucher", "Lorrolor.Components.AccountBalance.VoucherAddDialog,Lorrolor.Components.AccountBalance", parm);
                window.Title = "会计凭证新增";
                window.SizeToContent = SizeToContent.Manual;
                window.ResizeMode = ResizeMode.NoResize;
                window.Plugin = null;
                window.ShowDialog();
            }
        }

        #endregion

        #region 取日期范围 void SetDateRange(Dictionary<string, object> queryParam)
        /// <summary>
        /// Rebuilds the displayed range from the formatted query dates only when both are present.
        /// Each date must be at least eight characters long in yyyyMMdd form.
        /// </summary>
        void SetDateRange(Dictionary<string, object> queryParam)
        {
            object startDate;
            queryParam.TryGetValue("InBeginDate", out startDate);
            object endDate;
            queryParam.TryGetValue("InEndDate", out endDate);

            if (startDate != null && endDate != null)
                this.DateRange = "@@ 至 **".Replace("@@", string.Format("{0}-{1}-{2}", startDate.ToString().Substring(0, 4), startDate.ToString().Substring(4, 2), startDate.ToString().Substring(6, 2)))
                    .Replace("**", string.Format("{0}-{1}-{2}", endDate.ToString().Substring(0, 4), endDate.ToString().Substring(4, 2), endDate.ToString().Substring(6, 2)));
        }
        #endregion

        #region 属性设置 void SetVisbleColumn(object sender)
        void SetVisbleColumn(object sender)
        {

        }
        #endregion

        #region private Dictionary<string, object> GetQueryParam()
        /// <summary>
        /// Builds the service parameters: book id, account code and the picker's dates formatted as
        /// yyyyMMdd. One range picker is expected, because a second one would make Add throw
        /// ArgumentException on the repeated key. It also refreshes DateRange so the header matches
        /// the dates actually queried, and it needs ActionButtonItems from InitLogic.
        /// </summary>
        private Dictionary<string, object> GetQueryParam()
        {
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("InBookId", this.InBookId);
            parm.Add("InAccountelementCode", this.InAccountelementCode);
            foreach (var item in this.ActionButtonItems)
            {
                if (item is LorrolorRangeDatePickerLogic)
                {
                    parm.Add("InBeginDate", (item as LorrolorRangeDatePickerLogic).StartDate.ToString("yyyyMMdd"));
                    parm.Add("InEndDate", (item as LorrolorRangeDatePickerLogic).EndDate.ToString("yyyyMMdd"));
                }
            }
            this.SetDateRange(parm);
            return parm;
        }
        #endregion

        #region 合大帐使用
        /// <summary>
        /// 合并账套查询方案信息
        /// </summary>
        private ComposeFullInfo _composeInfo;

        /// <summary>
        /// 合并账套查询账套信息数组
        /// </summary>
        private AccountBook[] _composeAccountBooks;

        /// <summary>
        /// 合并账套查询账套ID
        /// </summary>
        private string[] _composeBookIds;

        #endregion
    }
}
