/*
 * Backs an account-balance tree grid screen that works either for a single account or for a
 * combined portfolio, switched by the portfolio mode string. Queries run on background tasks
 * between ShowBusy and busy closing. Rows reach the grid through a TreeGridViewModelCompose whose
 * group selector and filter are OnGrouping and OnFilter, so rows nest under their Parent and rows
 * whose code is listed in ParentIdLists are hidden. Each mode keeps its own lazily built
 * query-condition model. Double-clicking a row reads the last query's dates and account text from
 * accountBalanceDictionary and opens a detail dialog scoped to one book, one account or several
 * book ids.
 */
namespace Lorrolor.Components.AccountBalance
{
    #region 命名空间

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Lorrolor;
    using Lorrolor.Controls;
    using Lorrolor.Controls.Data;
    using Lorrolor.Core;
    using Lorrolor.HsReport;
    using Lorrolor.Models;
    using Lorrolor.Security;
    using Lorrolor.Utils;

    #endregion

    /// <summary>
    /// 资产负债明细表
    /// </summary>
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        #region 变量

        /// <summary>
        /// Holds the last query's condition values, looked up by the drill-down under the end-date,
        /// account-text and "start_date" keys; QueryCompose does nothing while it is null.
        /// </summary>
        private Dictionary<string, object> accountBalanceDictionary = new Dictionary<string, object>();

        /// <summary>
        /// 账户Id
        /// </summary>
        private long AccountId = -1;

        /// <summary>
        /// 查询条件
        /// </summary>
        private AccountBalanceQueryConditionViewModel mainModel;

        /// <summary>
        /// 查询条件-组合
        /// </summary>
        private AccountBalanceQueryConditionViewModel mainModelCompose;

        /// <summary>
        /// 等于0不显示，不包括科目0
        /// </summary>
        private List<AccountBalanceTreeGridViewModel> noZeroLst;

        /// <summary>
        /// Account codes whose rows OnFilter hides; cleared at the start of every single-account
        /// query so earlier hides do not carry over.
        /// </summary>
        private List<string> ParentIdLists = new List<string>();

        private List<SelectItem> priceDetailsBuilt;

        /// <summary>
        /// 资产负债明细树形视图控件
        /// </summary>
        private FaTreeGrid treelist;

        /// <summary>
        /// 查询条件按钮宿主
        /// </summary>
        private System.Windows.Controls.Grid grdButton;

        /// <summary>
        /// mainModel弹出窗口
        /// </summary>
        private IDialog mainModelIDialog;

        /// <summary>
        /// Created once in the constructor and kept for the lifetime of the view model.
        /// </summary>
        private AccountBalanceService service;

        private ObservableCollection<SelectItem> itemsSource;

        private bool isLoaded;

        private string accountText;

        private string dateRange;

        private string accountCodePos;

        /// <summary>
        /// Created in the constructor with this class's grouping and filter callbacks, so it is
        /// non-null unless GroupTreeListView is later set to null.
        /// </summary>
        private TreeGridViewModelCompose treeGridViewModelCompose;

        private ObservableCollection<SelectItem> accountItemsSource;

        private SelectItem accountSelectedItem;

        private ObservableCollection<SelectItem> accountLevelItemsSource;

        private SelectItem accountLevelSelectedItem;

        private ObservableCollection<SelectItem> displayItemsSource;

        private ObservableCollection<SelectItem> displayCheckedItems;

        /// <summary>
        /// Together with accountBooks, the compose-mode query inputs; QueryCompose refuses to run
        /// if this is null or the book array is null or empty.
        /// </summary>
        private ComposeFullInfo composeInfo;

        private AccountBook[] accountBooks;

        private bool isCompose;

        /// <summary>
        /// 最近一次查询的科目余额行
        /// </summary>
        private List<AccountBalanceTreeGridViewModel> OriginalTreeGridItems;

        /// <summary>
        /// 正在重建科目级次列表
        /// </summary>
        private bool IsLoad;

        /// <summary>
        /// 上一次勾选的显示项
        /// </summary>
        private List<SelectItem> _columnRowVisibilityTemp = new List<SelectItem>();

        /// <summary>
        /// 资金列标题
        /// </summary>
        private const string FundName = "资金";

        #endregion

        #region 构造函数
        /// <summary>
        /// 资产负债明细
        /// </summary>
        /// <param name="faTreeGrid"></param>
        public AccountBalanceMainTreeGridViewModel(FaTreeGrid faTreeGrid, System.Windows.Controls.Grid grid)
        {
            // Commands are created before any binding reads them, because their properties only
            // return these fields.
            queryConditionCommand = new TORREBEX.WPF.Core.RelayCommand(OnQueryConditionCommand);
            exportExcelCommand = new TORREBEX.WPF.Core.RelayCommand(OnExportExcelCommand);
            printPreviewCommand = new TORREBEX.WPF.Core.RelayCommand(OnPrintPreviewCommand);
            treelist = faTreeGrid;
            grdButton = grid;
            service = new AccountBalanceService();
            treeGridViewModelCompose = new TreeGridViewModelCompose()
                                       {
                                           GroupSelector = OnGrouping,
                                           Filter = OnFilter
                                       };
            // The grid sorts a full shadow copy of the rows, while parent nodes keep their
            // incoming order because ParentNodeOrderByMode is None.
            treeGridViewModelCompose.OrderStrategy = TreeGridOrderStrategy.FullShadowCopy;
            treeGridViewModelCompose.ParentNodeOrderByMode = ParentNodeOrderByMode.None;
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 获取需要传递给查询条件的模型
        /// </summary>
        /// <returns></returns>
        AccountBalanceQueryConditionViewModel GetQueryViewModel()
        {
            // Each mode gets its own condition model, created on first request and reused
            // afterwards, so switching modes keeps both sets of conditions rather than sharing
            // one.
            if (this.IsCompose)
            {
                if (mainModelCompose == null)
                {
                    mainModelCompose = new AccountBalanceQueryConditionViewModel();
                    // The flag marks the model's mode; the two cached instances differ only in
                    // this value when first created.
                    mainModelCompose.IsCompose = true;
                }
                return mainModelCompose;
            }
            else
            {
                if (mainModel == null)
                {
                    mainModel = new AccountBalanceQueryConditionViewModel();
                    mainModel.IsCompose = false;
                }
                return mainModel;
            }

        }
        #endregion

        #region 绑定UI属性
        /// <summary>
        /// 科目输入框的内容
        /// </summary>
        public string AccountText
        {
            get
            {
                return this.accountText;
            }
            set
            {
                if (this.accountText != value)
                {
                    this.accountText = value;
                    base.OnPropertyChanged("AccountText");
                }
            }
        }

        /// <summary>
        /// 日期区间
        /// </summary>
        public string DateRange
        {
            get
            {
                return this.dateRange;
            }
            set
            {
                if (this.dateRange != value)
                {
                    this.dateRange = value;
                    base.OnPropertyChanged("DateRange");
                }
            }
        }

        /// <summary>
        /// 科目代码定位
        /// </summary>
        public string AccountCodePos
        {
            get
            {
                return this.accountCodePos;
            }
            set
            {
                if (this.accountCodePos != value)
                {
                    this.accountCodePos = value;
                    base.OnPropertyChanged("AccountCodePos");

                    // Setting an empty or null code only updates the binding; a non-empty code
                    // also moves the grid to the matching account through OnLocationCommand.
                    if (!string.IsNullOrEmpty(value))
                    {
                        this.OnLocationCommand(value);
                    }
                }
            }
        }


        /// <summary>
        /// 树形视图控件的绑定属性
        /// </summary>
        public TreeGridViewModelCompose GroupTreeListView
        {
            get
            {
                return this.treeGridViewModelCompose;
            }
            set
            {
                if (this.treeGridViewModelCompose != value)
                {
                    this.treeGridViewModelCompose = value;
                    base.OnPropertyChanged("GroupTreeListView");
                }
            }
        }

        /// <summary>
        /// 下拉列表：科目
        /// </summary>
        public ObservableCollection<SelectItem> AccountItemsSource
        {
            get
            {
                return this.accountItemsSource;
            }
            set
            {
                if (this.accountItemsSource != value)
                {
                    this.accountItemsSource = value;
                    base.OnPropertyChanged("AccountItemsSource");
                }
            }
        }

        /// <summary>
        /// 下拉列表：科目（选中项）
        /// </summary>
        public SelectItem AccountSelectedItem
        {
            get
            {
                return this.accountSelectedItem;
            }
            set
            {
                if (this.accountSelectedItem != value)
                {
                    this.accountSelectedItem = value;
                    base.OnPropertyChanged("AccountSelectedItem");
                    // The text box is kept in step with the combo box on every change of
                    // selection, including a change to null.
                    this.SetAccountText(value);
                }
            }
        }


        /// <summary>
        /// 下拉列表：科目级别
        /// </summary>
        public ObservableCollection<SelectItem> AccountLevelItemsSource
        {
            get
            {
                return this.accountLevelItemsSource;
            }
            set
            {
                if (this.accountLevelItemsSource != value)
                {
                    this.accountLevelItemsSource = value;
                    base.OnPropertyChanged("AccountLevelItemsSource");
                }
            }
        }

        /// <summary>
        /// 下拉列表：科目级别（选中项）(默认选择显示全部)
        /// </summary>
        public SelectItem AccountLevelSelectedItem
        {
            get
            {
                return this.accountLevelSelectedItem;
            }
            set
            {
                if (this.accountLevelSelectedItem != value)
                {
                    this.accountLevelSelectedItem = value;
                    base.OnPropertyChanged("AccountLevelSelectedItem");
                    // Choosing a level re-expands the tree at once; setting the same item again
                    // does nothing because of the equality check.
                    this.ExpandAllByLevel();
                }
            }
        }

        /// <summary>
        /// 下拉列表：显示列
        /// </summary>
        public ObservableCollection<SelectItem> DisplayItemsSource
        {
            get
            {
                return this.displayItemsSource;
            }
            set
            {
                if (this.displayItemsSource != value)
                {
                    this.displayItemsSource = value;
                    base.OnPropertyChanged("DisplayItemsSource");
                }
            }
        }


        /// <summary>
        /// 下拉列表：显示列（选中的Items集合）
        /// </summary>
        public ObservableCollection<SelectItem> DisplayCheckedItems
        {
            get
            {
                return this.displayCheckedItems;
            }
            set
            {
                if (this.displayCheckedItems != value)
                {
                    this.displayCheckedItems = value;
                    base.OnPropertyChanged("DisplayCheckedItems");
                }
            }
        }


        /// <summary>
        /// 是否组合模式
        /// </summary>
        public bool IsCompose
        {
            get
            {
                return this.isCompose;
            }
            set
            {
                // Unlike the other properties, there is no equality check, so PropertyChanged is
                // raised even when the value is unchanged.
                this.isCompose = value;
                base.OnPropertyChanged("IsCompose");
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 查询条件显示隐藏命令
        /// </summary>
        public ICommand QueryConditionCommand
        {
            get { return this.queryConditionCommand; }
        }
        private ICommand queryConditionCommand;
        /// <summary>
        /// 导出Excel
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get { return this.exportExcelCommand; }
        }
        private readonly ICommand exportExcelCommand;

        /// <summary>
        /// 打印预览
        /// </summary>
        public ICommand PrintPreviewCommand
        {
            get { return this.printPreviewCommand; }
        }
        private readonly ICommand printPreviewCommand;

        #endregion

        #region 方法
        /// <summary>
        /// 投包模式切换
        /// </summary>
        /// <param name="portfolioMode"></param>
        protected override void OnPortfolioModeChanged(string portfolioMode)
        {
            base.OnPortfolioModeChanged(portfolioMode);
            bool isCompose = false;
            // The comparison ignores case, so any casing of the compose-mode name selects compose
            // mode and every other value selects single-account mode.
            if (IsComposeMode.Equals(portfolioMode, StringComparison.OrdinalIgnoreCase))
            {
                isCompose = true;
            }
            else
            {
                isCompose = false;
            }
            // Only an actual change of mode resets state; repeating the current mode leaves data
            // and busy state untouched.
            if (isCompose != IsCompose)
            {
                base.ShowBusy(string.Empty);
                // ResetProperty is queued on a background task, and IsCompose is assigned after
                // the task is started.
                Task.Factory.StartNew(ResetProperty);
                IsCompose = isCompose;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public void OnQuery()
        {
            // Dispatches by the current mode flag; the two paths differ in where busy is shown and
            // what is checked first.
            if (!IsCompose)
            {
                QueryNormal();
            }
            else
            {
                QueryCompose();
            }
        }

        /// <summary>
        /// 非组合查询
        /// </summary>
        public void QueryNormal()
        {
            // The whole single-account query, busy indicator included, runs off the calling
            // thread; any exception is reported through ShowException and busy is always closed in
            // finally.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    base.ShowBusy(string.Empty);
                    // Clearing the hide list first means the filter shows every row of the new
                    // result.
                    this.ParentIdLists.Clear();
                    this.GetAccountBalanceList();
                    // The border tweak applies only when the grid has rows and the last row has
                    // child content.
                    if (treelist.Rows != null && treelist.Rows.Count > 0 && treelist.Rows.Last().ChildContext != null)
                    {
                        List<IRow> iRowlst = ReportHelper.ToList<IRow>(treelist.Rows);
                        // Searches backwards for the last row whose child content is a cell
                        // collection; for example, with rows A, B, C where only B and C hold cell
                        // collections, C is chosen.
                        IRow iRow = iRowlst.Last(x => x.ChildContext is ICellCollection);
                        ICellCollection iCellCollection = iRow.ChildContext as ICellCollection;
                        if (iCellCollection != null)
                        {
                            // Left border of zero, with one-unit top, right and bottom edges, for
                            // that last cell collection.
                            iCellCollection.BorderThickness = new Thickness(0, 1, 1, 1);
                        }
                    }
                }
                catch (Exception ex) { base.ShowException(ex); }
                finally
                {
                    base.CloseBusy();
                }
            });
        }

        /// <summary>
        /// 组合查询
        /// </summary>
        public void QueryCompose()
        {
            // A query already running blocks a new one here, so repeated clicks in compose mode do
            // not stack background queries.
            if (base.IsBusy)
            {
                return;
            }
            if (this.accountBalanceDictionary == null)
            {
                return;
            }
            // The fields are copied to locals so the background task works on the values current
            // at this moment even if the fields are replaced later.
            var composeInfo = this.composeInfo;
            var accountBooks = this.accountBooks;
            // Count() on an array is its length, so an empty book array is refused just like a
            // missing one.
            if (composeInfo == null || accountBooks == null || accountBooks.Count() == 0)
            {
                Lorrolor.Core.Resolver.Default.Resolve<Lorrolor.Utils.IMessageBox>().Show("无效的组合投包信息或关联的投包账户，无法进行组合查询。", "提示", Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning, Lorrolor.Utils.MessageBoxResult.OK);
                return;
            }
            base.ShowBusy(string.Empty);
            // Busy is shown here on the calling thread before the data query is queued, so the
            // busy state is already set when the next click checks IsBusy.
            Task.Factory.StartNew(() => this.QueryComposeData(composeInfo, accountBooks));
        }

        /// <summary>
        /// 已初始化完成数据
        /// </summary>
        protected override void OnOpened()
        {
            base.OnOpened();
            // The search-bar buttons are built only after the base class reports that initial data
            // is ready.
            this.InitSearchBarButtons();
        }

        /// <summary>
        /// 按科目层级筛选，如果不选择“显示全部”就隐藏科目
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private object OnGrouping(object obj)
        {
            AccountBalanceTreeGridViewModel model = obj as AccountBalanceTreeGridViewModel;
            if (model != null)
            {
                // The grouping key is the row's Parent, which is what nests each row under its
                // parent in the tree; any object that is not a balance row is grouped under null.
                return model.Parent;
            }
            return null;
        }

        /// <summary>
        /// OnFilter
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool OnFilter(object obj)
        {
            bool result = true;
            var model = obj as AccountBalanceTreeGridViewModel;
            // Every row is shown unless it is a balance row whose account code appears in
            // ParentIdLists; non-row objects always pass.
            if (model != null && ParentIdLists.Contains(model.Accountelement_Code))
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 双击树形视图弹框（穿透）
        /// </summary>
        public void FaTreeGrid_MouseDoubleClick()
        {
            var model = this.treeGridViewModelCompose.SelectedItem as AccountBalanceTreeGridViewModel;
            if (model == null)
            {
                return;
            }
            // Rows without an account code, such as total rows, do nothing on double-click.
            if (!string.IsNullOrEmpty(model.Accountelement_Code))
            {
                bool isLeaf = false;
                // The mode comes from the tree's compose view model when there is one, so the
                // drill-down follows the mode the displayed data was built in.
                var isCompose = this.treeGridViewModelCompose != null
                    ? this.treeGridViewModelCompose.IsCompose
                    : this.IsCompose;
                if (!isCompose)
                {
                    if (model.Children.Count == 0)
                    {
                        isLeaf = true;
                    }
                }
                else
                {
                    // In compose mode the leaf test looks one level wider: a childless row counts
                    // as a leaf when all its siblings are childless, and a parent row counts when
                    // all its children are childless. For example, an account with two childless
                    // book rows is a leaf, and so is each of those book rows.
                    if (model.Children.Count == 0)
                    {
                        isLeaf = model.Parent.Children.ToList().All(x => x.Children.Count == 0);
                    }
                    else
                    {
                        isLeaf = model.Children.ToList().All(x => x.Children.Count == 0);
                    }
                }

                object dateRange;
                // TryGetValue leaves null when the key is absent, which becomes an empty string
                // below.
                accountBalanceDictionary.TryGetValue(Lorrolor.CommonKeyWords.FA_SEARCCODITON_COMBOBOX_ENDDATE, out dateRange);

                object accountText;
                accountBalanceDictionary.TryGetValue(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXTBOX_ACCOUNT, out accountText);

                Dictionary<string, object> diction = new Dictionary<string, object>();
                diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXT_ACCOUNTCODE, model.Accountelement_Code);
                // A childless row in compose mode with no name of its own borrows its parent's
                // account name.
                if (!string.IsNullOrEmpty(model.Accountelement_Name))
                {
                    diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXT_ACCOUNTNAME, model.Accountelement_Name);
                }
                else if (isCompose && model.Children.Count == 0)
                {
                    diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXT_ACCOUNTNAME, model.Parent.Accountelement_Name);
                }
                // Unlike the other entries, this uses the indexer, so the dictionary must already
                // hold "start_date" or a KeyNotFoundException is thrown.
                diction.Add("InBeginDate", accountBalanceDictionary["start_date"]);
                diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXT_DATERENGE, dateRange == null ? string.Empty : dateRange.ToString());
                diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_TEXT_ACCOUNTTEXT, accountText == null ? string.Empty : accountText.ToString());
                // The leaf result is passed under the compose-condition key.
                diction.Add(Lorrolor.CommonKeyWords.FA_QUERY_CONDITION_ISCOMPOSE, isLeaf);

                // The dialog key is built from this type's full name, so repeated double-clicks
                // create or reopen the same dialog.
                IDialog tempIDialog = Resolver.Default.Resolve<IDialogManager>().CreateOrOpenDialog(string.Format(Lorrolor.CommonKeyWords.DIALOG_KEY, this.GetType().FullName));
                AccountBalanceDetailViewModel detailViewModel = null;
                // A compose-mode parent row drills into all of its childless children at once,
                // passing their book ids with the full compose info and book list.
                if (isCompose && model.Children.Count != 0)
                {
                    // Only direct children with no children of their own supply book ids; deeper
                    // rows are not collected.
                    var bookIds = model.Children.Where(x => x.Children.Count == 0).Select(x => x.Book_Id)
                        .ToArray();

                    detailViewModel = new AccountBalanceDetailViewModel(diction, this.composeInfo, this.accountBooks, bookIds);
                }
                else
                {
                    //test就只是一条数据，所以放加到dic中
                    if (isCompose)
                    {
                        // A single compose row drills into its own book, while single-account mode
                        // passes AccountId as text, "-1" if it was never set.
                        diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_PORTFOLIO, model.Book_Id);
                    }
                    else
                    {
                        diction.Add(Lorrolor.CommonKeyWords.FA_SEARCCODITON_PORTFOLIO, AccountId.ToString());
                    }
                    detailViewModel = new AccountBalanceDetailViewModel(diction);
                }
                tempIDialog.DataContext = detailViewModel;
                tempIDialog.WindowState = Lorrolor.Core.WindowState.Maximized;
                tempIDialog.MinWidth = 1200;
                tempIDialog.MinHeight = 750;
                tempIDialog.Title = "穿透详情";
                tempIDialog.ShowDialog();
                (tempIDialog.DataContext as AccountBalanceDetailViewModel).SetUserIdentity();
            }
        }

        /// <summary>
        /// 保存选择的默认显示列名称(需求：账队模块使用 单账户 和 组合账户 时列选择需保留之前的选择记忆)。
        /// </summary>
        private void SetUserIdentityByDisplayComboBox()
        {
            // With nothing bound to the display list, no preference is written and any stored
            // column choice stays as it was.
            if (DisplayCheckedItems == null)
            {
                return;
            }
            try
            {
                // The Data values of the checked items are joined with the comma constant; for
                // example, items with Data "A" and "B" give "A,B" if that constant is a plain
                // comma.
                string columnIds = string.Join(
                    CommonKeyWords.APPLICATION_CONSTANTS_COMMA,
                    DisplayCheckedItems.Select(x => x.Data).ToArray());
                // The section and the value share one key; any exception while saving is
                // swallowed, so a failed save leaves the display unchanged and reports nothing.
                UserIdentity.Current.UserPreference.GetSection(CommonKeyWords.FA_ACCOUNTBALANCE_QUERY_COLUMNS)
                      .SetValue(CommonKeyWords.FA_ACCOUNTBALANCE_QUERY_COLUMNS, columnIds);
            }
            catch { }
        }

        #endregion

    }
}
