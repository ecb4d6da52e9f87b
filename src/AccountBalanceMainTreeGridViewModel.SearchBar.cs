/*
 * Sets up the search bar for the account balance tree grid: a fixed list of four account levels,
 * and a checklist of display items that map to grid columns, to row filters or to quantity
 * display, with the checked list restored from the user's saved preference. Each change to the
 * checked list goes through a CollectionChanged handler that compares it with the snapshot
 * `_columnRowVisibilityTemp` to find the one item added or removed. Depending on that item, it
 * shows or hides columns, re-filters rows, or zeroes or re-sums parent quantities, and then
 * updates the snapshot. The snapshot must be taken before the handler is attached, and
 * `SetColumnVisibility` then applies the whole checked list once. Other members expand the tree to
 * the chosen level, open the query condition dialog with its period filled in from
 * `accountBalanceDictionary`, and start Excel export and printing on background tasks.
 */
using Lorrolor.Controls;
using Lorrolor.Controls.Business;
using Lorrolor.Controls.Data;
using Lorrolor.Controls.Report;
using Lorrolor.Controls.VisualTreeGrid.ViewModel;
using Lorrolor.Core;
using Lorrolor.Security;
using Lorrolor.Utils;
using Lorrolor.Models;
using Lorrolor.Export;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Lorrolor.Controls.Business.ViewModel;
using Lorrolor.Models.AccountSchemeMetadataModel;
using Lorrolor.Controls.Business.ViewModel.FinanceAccount;
using Lorrolor.Models.FinanceAccount;

namespace Lorrolor.Components.AccountBalance
{
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        /// <summary>
        /// Builds the level list and the display checklist, restores the saved checked items,
        /// attaches the change handler and applies the initial column layout; later changes are
        /// handled incrementally by `SetColumnRowVisibility`.
        /// </summary>
        private void InitSearchBarButtons()
        {
            #region 账表配置
            // Each level's Value is a resource string that `ExpandAllByLevel` later parses as an
            // integer level number.
            AccountLevelItemsSource = new ObservableCollection<SelectItem>
            {
                new SelectItem
                {
                    Text = Resource.AccountBalanceFaAccountLevelFirstLevel,
                    Value = Resource.AccountBalanceFaAccountLevelFirstLevelValue
                },
                new SelectItem
                {
                    Text = Resource.AccountBalanceFaAccountLevelSecondLevel,
                    Value = Resource.AccountBalanceFaAccountLevelSecondLevelValue
                },
                new SelectItem
                {
                    Text = Resource.AccountBalanceFaAccountLevelThirdLevel,
                    Value = Resource.AccountBalanceFaAccountLevelThirdLevelValue
                },
                new SelectItem
                {
                    Text = Resource.AccountBalanceFaAccountLevelFourthLevel,
                    Value = Resource.AccountBalanceFaAccountLevelFourthLevelValue
                },
            };
            // The list built just above has four items, so the first level is the default
            // selection.
            if (AccountLevelItemsSource.Count > 0)
            {
                AccountLevelSelectedItem = AccountLevelItemsSource[0];  //默认首个级次
            }
            #endregion

            #region  设置切片显示项
            // Every member of the column enum becomes a selectable item; the code below treats
            // Data as the item's identity and Value either as pipe-separated column indexes or,
            // for row-filter and quantity items, as the enum member's name.
            var allColumnList = SelectItemHelper.ToSelectItem<AccountBalanceFaTreeGridColumnEnum>().ToSelectItemList();
            DisplayItemsSource = allColumnList;
            //加载之前的保存的配置
            var configValue = Lorrolor.Security.UserIdentity.Current.UserPreference.GetSection(Resource.AccountBalanceFaTreeGridColumnConfig_key).GetValue<string>(Resource.AccountBalanceFaTreeGridColumnConfig_key);
            // No saved preference means every item is checked.
            if (string.IsNullOrEmpty(configValue))
            {
                DisplayCheckedItems = new ObservableCollection<SelectItem>(allColumnList);//默认全部选中
            }
            else
            {
                var list = new List<SelectItem>();
                // The saved value is a comma-separated list of Data strings; entries with no
                // matching item are dropped, and the checked order follows the saved string.
                configValue.Split(',').ForEach(item =>
                {
                    var temp = allColumnList.FirstOrDefault(x => x.Data.ToString().Equals(item.ToString()));
                    if (temp != null)
                    {
                        list.Add(temp);
                    }
                });
                DisplayCheckedItems = new ObservableCollection<SelectItem>(list); //加载之前的配置数据
            }
            
            // The snapshot must match the checked list before the handler is attached, because
            // `SetColumnRowVisibility` works out the single changed item by comparing against it.
            _columnRowVisibilityTemp = DisplayCheckedItems.ToList();
            // Removing the handler before adding it keeps a repeated call from attaching it twice
            // to the same collection.
            DisplayCheckedItems.CollectionChanged -= DisplayCheckedItems_CollectionChanged;
            DisplayCheckedItems.CollectionChanged += DisplayCheckedItems_CollectionChanged;

            //设置列展示
            SetColumnVisibility();
            #endregion
        }

        #region  切片事件
        /// <summary>
        /// Visibility is updated before `SetUserIdentityByDisplayComboBox` runs, so that call sees
        /// the snapshot already moved to the new checked list.
        /// </summary>
        private void DisplayCheckedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetColumnRowVisibility();
            SetUserIdentityByDisplayComboBox();
        }

        /// <summary>
        /// 设置列显示
        /// </summary>
        private void SetColumnVisibility()
        {
            #region 设置列展示
            // `TryParse` sets `columnNumber` to 0 when a part is not a number, so such a part acts
            // on column 0.
            var columnNumber = 0;
            // Columns 3 to 28, which is 26 columns, are hidden first, and then only the checked
            // items make theirs visible again; columns below 3 are never touched here.
            for (var c = 3; c <= 28; c++)
            {
                treelist.Columns[c].Visibility = Visibility.Collapsed;
            }

            // Despite the "Zero" in their names, these flags only record whether the
            // ending-balance and opening-balance items are checked.
            var _isEndingBalanceZeroSelected = false;   //期末余额列有选中
            var _isOpenAmountZeroSelected = false;      //期初余额列有选中
            foreach (var item in DisplayCheckedItems.ToList())
            {
                if (item.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn))
                {
                    _isEndingBalanceZeroSelected = true;
                }
                else if (item.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn))
                {
                    _isOpenAmountZeroSelected = true;
                    // The opening-balance item turns on columns 7 and 8 directly instead of
                    // reading them from its Value.
                    treelist.Columns[7].Visibility = treelist.Columns[8].Visibility = Visibility.Visible; //期初方向、期初余额
                }
                else if ( item.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_BalanceZeroRow) ||
                    item.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountZeroRow))
                {
                    // Row-filter items change which rows are shown, not which columns, so they are
                    // skipped here.
                    continue;
                }
                else
                {
                    // A Value such as "9|10" makes columns 9 and 10 visible.
                    foreach (var value in item.Value.Split('|'))
                    {
                        Int32.TryParse(value, out columnNumber);
                        treelist.Columns[columnNumber].Visibility = Visibility.Visible;
                    }
                }
            }

            //期末余额列没有选中
            if(!_isEndingBalanceZeroSelected)
            {
                // This runs after the loop, so when the ending-balance item is unchecked its
                // columns end up hidden even if another checked item listed the same index.
                var result = DisplayItemsSource.FirstOrDefault(n => n.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn));
                foreach (var item in result.Value.Split('|'))
                {
                    Int32.TryParse(item, out columnNumber);
                    treelist.Columns[columnNumber].Visibility = Visibility.Collapsed;
                }
            }

            //期初余额列没有选中
            if (!_isOpenAmountZeroSelected)
            {
                // Same rule for the opening-balance item: its columns are hidden again after the
                // loop whenever it is unchecked.
                var result = DisplayItemsSource.FirstOrDefault(n => n.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn));
                foreach (var item in result.Value.Split('|'))
                {
                    Int32.TryParse(item, out columnNumber);
                    treelist.Columns[columnNumber].Visibility = Visibility.Collapsed;
                }
            }

            #endregion
        }

        /// <summary>
        /// 设置行数是否显示
        /// </summary>
        private void SetRowVisibility()
        {
            // The helper fills `ParentIdLists` through a ref parameter, so the list is emptied
            // first to avoid keeping ids from a previous pass.
            ParentIdLists.Clear();

            // Rows are filtered against the current checked list, and the whole grid is then
            // refreshed so the change shows.
            AccountBalanceHelper.SetFaTreeGridRowVisible(DisplayCheckedItems.ToList(), OriginalTreeGridItems, ref ParentIdLists);
            treeGridViewModelCompose.Refresh(TreeGridRefreshMode.All);
        }

        /// <summary>
        /// 设置数量是否显示
        /// </summary>
        private void SetDisplayQuantity()
        {
            // Data is compared with the literal "DisplayQuantity" via object `Equals`; when that
            // item is absent, parent quantities are cleared.
            bool flag = DisplayCheckedItems.ToList().Exists(x => x.Data.Equals("DisplayQuantity"));
            if (!flag)
            {
                SetQuantityZero();
            }
        }

        /// <summary>
        /// 设置数量为 0
        /// </summary>
        private void SetQuantityZero()
        {
            // Only rows that have children are cleared, across nine quantity fields; leaf rows
            // keep their quantities, so `SetQuantitySum` has source values to work from later.
            OriginalTreeGridItems.Where(n => n.Children.Count > 0).ForEach
            (
                n =>
                {
                    n.Year_Begin_Quantity = n.Period_Begin_Quantity = n.Cur_Period_Debit_Quantity = n.Cur_Period_Credit_Quantity =
                    n.Acc_Year_Debit_Quantity = n.Acc_Year_Credit_Quantity = n.Acc_Debit_Quantity = n.Acc_Credit_Quantity =
                    n.Period_End_Quantity = 0M;
                }
            );
        }

        /// <summary>
        /// 设置数量合计
        /// </summary>
        private void SetQuantitySum()
        {
            // Parents are passed to `UpdateAmount` in descending `Level_No` order, so a deeper
            // parent is handled before any parent above it. For example, levels 3, 2 and 1 are
            // processed in that order.
            OriginalTreeGridItems.Where(n => n.Children.Count > 0)
            .OrderByDescending(n => n.Level_No)
            .ForEach(UpdateAmount);
        }

        /// <summary>
        /// 根据切片勾选变化设置列和行显示
        /// </summary>
        private void SetColumnRowVisibility()
        {
            // Nothing can be compared until both the full list and the checked list exist.
            if (DisplayItemsSource == null || DisplayCheckedItems == null)
            {
                return;
            }
            // A copy is taken so the later `Except` calls and the final snapshot work on a fixed
            // list.
            var checkedList = DisplayCheckedItems.ToList();
            // Equal counts mean nothing was added or removed, so the method returns and leaves the
            // snapshot unchanged; for example, a collection replaced by one of the same size is
            // not acted on.
            if (_columnRowVisibilityTemp.Count == checkedList.Count)
            {
                return;
            }
            SetColumnDefinitionsAuto();

            var columnNumber = 0;
            // A larger snapshot means an item was unchecked. Only the first difference found is
            // handled, so each event is expected to add or remove a single item.
            if (_columnRowVisibilityTemp.Count > checkedList.Count)
            {
                //取消勾选的项
                var changedItem = _columnRowVisibilityTemp.Except(checkedList).FirstOrDefault();
                // Row-filter items are recognised by a Value equal to the enum member name, not by
                // column indexes.
                if (changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.BalanceZeroRow.ToString()) ||
                    changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.OpenAmountZeroRow.ToString()))
                {
                    // Before any data is loaded, only the snapshot is updated; the method returns
                    // here without reaching the update at its end.
                    if (OriginalTreeGridItems == null)
                    {
                        _columnRowVisibilityTemp = checkedList.ToList();
                        return;
                    }
                    // Rows are re-filtered against the new checked list, the grid is refreshed,
                    // and `SetAccountNumber` then runs on the rows now shown.
                    ParentIdLists.Clear();
                    AccountBalanceHelper.SetFaTreeGridRowVisible(checkedList, OriginalTreeGridItems, ref ParentIdLists);
                    treeGridViewModelCompose.Refresh(TreeGridRefreshMode.All);
                    SetAccountNumber();
                }
                else if (changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.DisplayQuantity.ToString()))
                {
                    if (OriginalTreeGridItems == null)
                    {
                        _columnRowVisibilityTemp = checkedList.ToList();
                        return;
                    }
                    // Unchecking quantity display clears the quantities on parent rows only.
                    SetQuantityZero();
                }
                else
                {
                    // Unchecking an ordinary column item hides every column index in its Value.
                    foreach (var value in changedItem.Value.Split('|'))
                    {
                        Int32.TryParse(value, out columnNumber);
                        treelist.Columns[columnNumber].Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                //新勾选的项
                var changedItem = checkedList.Except(_columnRowVisibilityTemp).FirstOrDefault();
                // A newly checked item goes through the same row-filter, quantity and column
                // branches as an unchecked one, but in the opposite direction.
                if (changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.BalanceZeroRow.ToString()) ||
                    changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.OpenAmountZeroRow.ToString()))
                {
                    if (OriginalTreeGridItems == null)
                    {
                        _columnRowVisibilityTemp = checkedList.ToList();
                        return;
                    }
                    ParentIdLists.Clear();
                    AccountBalanceHelper.SetFaTreeGridRowVisible(checkedList, OriginalTreeGridItems, ref ParentIdLists);
                    treeGridViewModelCompose.Refresh(TreeGridRefreshMode.All);
                    SetAccountNumber();
                }
                else if (changedItem.Value.Equals(AccountBalanceFaTreeGridColumnEnum.DisplayQuantity.ToString()))
                {
                    if (OriginalTreeGridItems == null)
                    {
                        _columnRowVisibilityTemp = checkedList.ToList();
                        return;
                    }
                    // Re-checking quantity display rebuilds parent quantities from the deepest
                    // level upward.
                    SetQuantitySum();
                }
                else
                {
                    // The balance items are looked up in both the checked list and the full list,
                    // so the loop below can tell whether each balance item is checked and which
                    // columns it owns.
                    var endingBalanceChecked = DisplayCheckedItems.ToList().FirstOrDefault(x => x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn));
                    var openAmountChecked = DisplayCheckedItems.ToList().FirstOrDefault(x => x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn));
                    var endingBalanceItem = DisplayItemsSource.ToList().FirstOrDefault(x => x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn));
                    var openAmountItem = DisplayItemsSource.ToList().FirstOrDefault(x => x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn));

                    //勾选的是期初或期末余额列
                    var isBalanceColumn = changedItem.Data.ToString() == Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn ||
                        changedItem.Data.ToString() == Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn;
                    // These are the checked ordinary column items: the two balance items, the two
                    // row filters and quantity display are all left out.
                    var columnItems = DisplayCheckedItems.ToList().FindAll(x =>
                        !x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_EndingBalanceColumn) &&
                        !x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountColumn) &&
                        !x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_BalanceZeroRow) &&
                        !x.Data.ToString().Equals(Resource.AccountBalanceFaTreeGridColumn_OpenAmountZeroRow) &&
                        !x.Data.Equals("DisplayQuantity"));
                    // Each index of the new item is made visible unless one of the three rules
                    // below keeps it hidden.
                    foreach (var value in changedItem.Value.Split('|'))
                    {
                        Int32.TryParse(value, out columnNumber);
                        // When a balance item is checked, an index that another item also lists
                        // stays hidden unless a checked ordinary item lists it. For example, if
                        // the item's Value is "20|21" and 21 belongs only to an unchecked item as
                        // well, column 20 is shown and column 21 stays hidden.
                        if (isBalanceColumn && DisplayItemsSource.Any(x => x != changedItem && x.Value.Split('|').Contains(value)) &&
                            columnItems.ToList().FirstOrDefault(x => x.Value.Split('|').Contains(value)) == null)
                        {
                            continue;
                        }
                        // A column listed by the ending-balance item stays hidden while that item
                        // is unchecked, even if the newly checked item also lists it.
                        if (endingBalanceChecked == null && endingBalanceItem != null && endingBalanceItem.Value.Split('|').Contains(value))
                        {
                            continue;
                        }
                        // The same rule holds for columns of the opening-balance item.
                        if (openAmountChecked == null && openAmountItem != null && openAmountItem.Value.Split('|').Contains(value))
                        {
                            continue;
                        }
                        treelist.Columns[columnNumber].Visibility = Visibility.Visible;
                    }
                }
            }
            // The snapshot moves to the new checked list, so the next change is compared against
            // it.
            _columnRowVisibilityTemp = checkedList.ToList();
        }

        #endregion


        #region 级次展开
        /// <summary>
        /// 展开级次
        /// </summary>
        private void ExpandAllByLevel()
        {
            // The compose flag of the tree grid view model is used when that view model exists;
            // otherwise this class's own flag is used.
            var isCompose = treeGridViewModelCompose != null ? treeGridViewModelCompose.IsCompose : IsCompose;
            //非动态编制
            if (!isCompose)
            {
                //初始加载的时候，防止触发多次
                if (AccountItemsSource == null || AccountLevelSelectedItem == null || IsLoad == true)
                {
                    return;
                }
            }
            //为动态编制
            else
            {
                if (AccountLevelSelectedItem == null)
                {
                    return;
                }
            }

            // Levels count from 1 but the grid counts from 0, so a value of 3 expands with 2; a
            // value that fails to parse, or is zero or negative, expands with 0.
            int.TryParse(AccountLevelSelectedItem.Value, out var expandLevel);
            if (expandLevel > 0)
            {
                treeGridViewModelCompose.ExpandAllByLevel(expandLevel - 1);
            }
            else
            {
                treeGridViewModelCompose.ExpandAllByLevel(0);
            }
        }
        #endregion

        /// <summary>
        /// 查询类
        /// </summary>
        private void OnQueryConditionCommand()
        {
            // The query view model is built fresh on each call, with a book id for an ordinary
            // book or compose info and books for a compose view.
            AccountBalanceQueryConditionViewModel _accountBalanceQueryConditionViewModel = null;
            ComposeFullInfo composeInfo = this.composeInfo;
            AccountBook[] accountBooks = this.accountBooks;
            //普通账簿
            if (!IsCompose)
            {
                // An AccountId of -1 means no book is chosen, so a warning is shown and no dialog
                // opens.
                if (AccountId == -1)
                {
                    Resolver.Default.Resolve<IMessageBox>().Show(Resource.AccountBalanceFaBooksNotEmpty, Resource.AccountBalanceMonthAccountSummary, Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning, Lorrolor.Utils.MessageBoxResult.OK);
                    return;
                }
                _accountBalanceQueryConditionViewModel = GetQueryViewModel();
                _accountBalanceQueryConditionViewModel.BookId = AccountId;
            }
            else
            {
                // A compose query needs compose info and at least one book.
                if (composeInfo == null || accountBooks == null || accountBooks.Count() == 0)
                {
                    Resolver.Default.Resolve<IMessageBox>().Show(Resource.AccountBalanceFaPleaseChooseComposeBook, Resource.AccountBalanceMonthAccountSummary, Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning, Lorrolor.Utils.MessageBoxResult.OK);
                    return;
                }

                _accountBalanceQueryConditionViewModel = GetQueryViewModel();
                _accountBalanceQueryConditionViewModel.ComposeInfo = composeInfo;
                _accountBalanceQueryConditionViewModel.AccountBooks = accountBooks;
            }

            // If `LoadData` reports failure, the dialog is not opened.
            if (!_accountBalanceQueryConditionViewModel.LoadData(service))
                return;

            #region 查询期间赋值
            // The period is filled in only when the stored AccountCondition equals the
            // second-level value. The BeginTime and EndTime values must be in yyyy-MM-dd form,
            // because `ParseExact` throws for any other form.
            if (accountBalanceDictionary.ContainsKey("AccountCondition"))
            {
                if (accountBalanceDictionary.TryGetValue("AccountCondition", out var accountCondition) && accountCondition.ToString().Equals(Resource.AccountBalanceFaAccountLevelSecondLevelValue))
                {
                    if (accountBalanceDictionary.TryGetValue("BeginTime", out var beginTimeValue))
                    {
                        DateTime beginTime = DateTime.ParseExact(beginTimeValue.ToString(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // A year or month is picked by parsing each list entry's Value as an
                        // integer; when nothing matches, the view model's own default is kept.
                        var item = _accountBalanceQueryConditionViewModel.AccountRangeBeginYearList.FirstOrDefault(x => Int32.Parse(x.Value) == beginTime.Year);
                        if (item != null)
                            _accountBalanceQueryConditionViewModel.AccountRangeBeginYear = item;
                        item = _accountBalanceQueryConditionViewModel.AccountRangeBeginMonthList.FirstOrDefault(x => Int32.Parse(x.Value) == beginTime.Month);
                        if (item != null)
                            _accountBalanceQueryConditionViewModel.AccountRangeBeginMonth = item;
                    }

                    if (accountBalanceDictionary.TryGetValue("EndTime", out var endTimeValue))
                    {
                        DateTime endTime = DateTime.ParseExact(endTimeValue.ToString(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        var item = _accountBalanceQueryConditionViewModel.AccountRangeEndYearList.FirstOrDefault(x => Int32.Parse(x.Value) == endTime.Year);
                        if (item != null)
                            _accountBalanceQueryConditionViewModel.AccountRangeEndYear = item;
                        item = _accountBalanceQueryConditionViewModel.AccountRangeEndMonthList.FirstOrDefault(x => Int32.Parse(x.Value) == endTime.Month);
                        if (item != null)
                            _accountBalanceQueryConditionViewModel.AccountRangeEndMonth = item;
                    }
                }
            }
            #endregion


            // The dialog is keyed by this class's full type name, so the same dialog is reopened
            // instead of a second one being created.
            mainModelIDialog = Resolver.Default.Resolve<IDialogManager>().CreateOrOpenDialog($@"{GetType().FullName}");

            //订阅事件
            _accountBalanceQueryConditionViewModel.Applied -= _accountBalanceQueryConditionViewModel_Applied;
            // Removing the handlers before adding them means they fire once per apply or cancel,
            // even if they were already attached.
            _accountBalanceQueryConditionViewModel.Canceled -= _accountBalanceQueryConditionViewModel_Canceled;
            _accountBalanceQueryConditionViewModel.Applied += _accountBalanceQueryConditionViewModel_Applied;
            _accountBalanceQueryConditionViewModel.Canceled += _accountBalanceQueryConditionViewModel_Canceled;
            mainModelIDialog.DataContext = _accountBalanceQueryConditionViewModel;
            // The dialog has a fixed size of 365 by 235 and can only be minimised, not resized.
            mainModelIDialog.Width = 365;
            mainModelIDialog.Height = 235;
            mainModelIDialog.ResizeMode = Lorrolor.Core.ResizeMode.CanMinimize;
            mainModelIDialog.Title = Resource.AccountBalanceMonthAccountSummary;
            // Showing the dialog is the last step; the Applied and Canceled handlers take over
            // from there.
            mainModelIDialog.ShowDialog();
        }

        #region 打印、导出EXCEL
        /// <summary>
        /// 导出Excel
        /// </summary>
        private void OnExportExcelCommand()
        {
            // No export starts while the view model is busy, or before a query has filled
            // `accountBalanceDictionary`.
            if (this.IsBusy)
                return;
            if (accountBalanceDictionary == null || accountBalanceDictionary.Count == 0) return;

            // The dictionary indexer throws if start_date or end_date is missing.
            string beginTime = accountBalanceDictionary["start_date"].ToString();
            string endTime = accountBalanceDictionary["end_date"].ToString();
            string rangeDate = string.Empty;
            // When the start and end dates are the same, the single-date format is used, so the
            // file name does not repeat the date.
            if (beginTime.Equals(endTime))
            {
                rangeDate = string.Format(Resource.AccountBalanceFaRangeDateN, beginTime);
            }
            else
            {
                rangeDate = string.Format(Resource.AccountBalanceFaRangeDateS, beginTime, endTime);
            }
            var fileName = "";
            // The file name ends with the selected book's text for an ordinary book, or with the
            // compose name for a compose view, and this part is empty when neither is set.
            if (!IsCompose)
                fileName = string.Format("{0}({1})-{2}", Resource.AccountBalanceMonthAccountSummary, rangeDate, (AccountSelectedItem == null ? "" : AccountSelectedItem.Text));
            else
                fileName = string.Format("{0}({1})-{2}", Resource.AccountBalanceMonthAccountSummary, rangeDate, (this.composeInfo == null ? "" : this.composeInfo.compose_name));
            // `SaveExcel` runs on a thread-pool task that is not awaited, so the command returns
            // at once.
            System.Threading.Tasks.Task.Factory.StartNew(() => SaveExcel(fileName));
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void OnPrintPreviewCommand()
        {
            // Printing starts only when there are loaded rows; `PrintTable` also runs on an
            // unawaited background task.
            if (OriginalTreeGridItems == null || OriginalTreeGridItems.Count == 0) return;

            System.Threading.Tasks.Task.Factory.StartNew(PrintTable);
        }

        #endregion
    }
}
