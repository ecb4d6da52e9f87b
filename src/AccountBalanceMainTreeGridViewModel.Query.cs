/*
 * Query-side helpers for the account balance tree grid view model: they take query conditions from
 * a dialog, turn them into display text, resolve the account book or compose, run the balance
 * search, fill the tree grid and level selector, and shape a DataTable for Excel export. State is
 * shared through fields: the Applied handler stores the parameter dictionary in
 * accountBalanceDictionary, and GetAccountBalanceList reads it together with AccountId. The search
 * result in OriginalTreeGridItems then feeds SetAccountLevel, SetAccountNumber and
 * OnLocationCommand. Work that touches the grid is posted through the resolved IDispatcher rather
 * than run inline.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lorrolor.Controls;
using Lorrolor.Controls.Business;
using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Models;
using Lorrolor.Office.Excel;
using Lorrolor.Security;
using Lorrolor.Utils;

namespace Lorrolor.Components.AccountBalance
{
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        #region 功能函数
        /// <summary>
        /// Blanks out zero values for display by comparing the value's string form. Only the exact
        /// texts "0" and "0.0000" count as zero, so a decimal zero with two places prints as "0.00"
        /// and is returned unchanged.
        /// </summary>
        private string GetNumberZeroString(object number)
        {
            if (number == null)
            {
                return "";
            }

            if (number.ToString() == "0" || number.ToString() == "0.0000")
            {
                return "";
            }

            return number.ToString();

        }
        /// <summary>
        /// 导出excel
        /// </summary>
        private SheetDataSource CreateSheetDataSource(string title, DataTable dataTable)
        {
            // A null table or one with no columns gives no sheet. The later header rows write to
            // column 0 and to column Count - 2, so the table needs at least two columns.
            if (dataTable == null || dataTable.Columns.Count == 0)
            {
                return null;
            }

            // Works on a copy so the header rows added below never show up in the caller's table.
            DataTable myDataTable = dataTable.Copy();
            //插入导出头
            DataRow titleRow = myDataTable.NewRow();
            titleRow[0] = title;
            myDataTable.Rows.InsertAt(titleRow, 0);
            //插入导出表头
            DataRow rowOne = myDataTable.NewRow();
            // The second row carries the account/record-count text in its first column and the
            // period text in the second-to-last column.
            rowOne[0] = AccountText;

            rowOne[dataTable.Columns.Count - 2] = DateRange;
            myDataTable.Rows.InsertAt(rowOne, 1);
            //插入导出列名
            DataRow rowColumnName = myDataTable.NewRow();
            // Copies each column caption into an ordinary data row, so the exported sheet shows
            // the captions as cell text.
            for (int i = 0; i < myDataTable.Columns.Count; i++)
            {
                rowColumnName[i] = myDataTable.Columns[i].Caption;
            }
            myDataTable.Rows.InsertAt(rowColumnName, 3);

            SheetDataSource source = new SheetDataSource
            {
                SheetName = title,
                AutoColumnWidth = true,
                Data = myDataTable,
            };
            //样式设置
            IList<DataStyle> styles = new List<DataStyle>
            {
                new DataStyle
                {
                    // Each style is keyed by a row and column index. These indexes line up with
                    // the header rows built above.
                    RowIndex = 1,
                    ColumnIndex = 0,
                    DataType = CellDataType.Text,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Left,
                        VerticalAlignment = Vertical.Center,
                        FontSize = 16,
                        BorderThickness = new BorderThickness(BorderLineStyle.None),
                    }
                },
                new DataStyle
                {
                    RowIndex = 2,
                    ColumnIndex = 1,
                    DataType = CellDataType.Text,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Center,
                        VerticalAlignment = Vertical.Center,
                        BorderThickness = new BorderThickness(BorderLineStyle.None),
                    }
                },
                new DataStyle
                {
                    RowIndex = 2,
                    ColumnIndex = 0,
                    DataType = CellDataType.Text,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Right,
                        VerticalAlignment = Vertical.Center,
                        BorderThickness = new BorderThickness(BorderLineStyle.None)
                    }
                },
                new DataStyle
                {
                    RowIndex = 3,
                    ColumnIndex = 0,
                    DataType = CellDataType.Text,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Left,
                        VerticalAlignment = Vertical.Center,
                        Background = "#DDDDDD",
                        FontBold = true,
                    }
                },
                new DataStyle
                {
                    RowIndex = 4,
                    ColumnIndex = 0,
                    DataType = CellDataType.Text,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Left,
                        VerticalAlignment = Vertical.Center,
                        Background = "#DDDDDD",
                        FontBold = true,
                    }
                },
                new DataStyle
                {
                    RowIndex = 0,
                    ColumnIndex = 0,
                    CellStyle = new CellStyle
                    {
                        HorizontalAlignment = Horizontal.Left,
                        VerticalAlignment = Vertical.Center,
                    }
                },
            };
            source.DataStyles = styles;

            IList<MergePoint> mergePoints = new List<MergePoint>();
            // One merge point is built from the source table's column count, so it spans the full
            // width of the sheet.
            mergePoints.Add(new MergePoint(1, 1, 1, dataTable.Columns.Count));
            source.MergePoints = mergePoints;

            IList<RowHeight> rowHeights = new List<RowHeight>();
            rowHeights.Add(new RowHeight { RowIndex = 0, Height = 20 });
            rowHeights.Add(new RowHeight { RowIndex = 1, Height = 35 });
            source.RowHeights = rowHeights;

            return source;
        }

        private void _accountBalanceQueryConditionViewModel_Canceled(object sender, EventArgs e)
        {
            // Cancelling only closes the dialog and leaves the previous query parameters and
            // results in place.
            mainModelIDialog.Close();
        }

        private void _accountBalanceQueryConditionViewModel_Applied(object sender, EventArgs e)
        {
            // The dialog passes its parameters as the event sender. If the sender is not this
            // dictionary type, the field becomes null.
            accountBalanceDictionary = sender as Dictionary<string, object>;

            // The period text is set before the query runs, and the dialog is closed only after
            // OnQuery returns.
            SetDateRange(accountBalanceDictionary);

            OnQuery();
            mainModelIDialog.Close();
        }

        private void SetDateRange(Dictionary<string, object> queryParam)
        {
            // Missing keys leave the locals null. In that case DateRange keeps its previous value.
            queryParam.TryGetValue("start_date", out object begin_date);
            queryParam.TryGetValue("end_date", out object end_date);
            string strdate = "期间范围：{dataterange}至{endDate}";
            if (begin_date != null && end_date != null)
            {
                // Each date's string form is read as eight digits: four for the year, then two for
                // the month, then two for the day. Strings shorter than eight characters make
                // Substring throw ArgumentOutOfRangeException.
                DateRange = strdate.Replace("{dataterange}",
                    string.Format(
                        "{0}年{1}月{2}日",
                        begin_date.ToString().Substring(0, 4),
                        begin_date.ToString().Substring(4, 2),
                        begin_date.ToString().Substring(6, 2)))
                    .Replace("{endDate}",
                    string.Format(
                        "{0}年{1}月{2}日",
                        end_date.ToString().Substring(0, 4),
                        end_date.ToString().Substring(4, 2),
                        end_date.ToString().Substring(6, 2)));
            }
        }

        private void OnLocationCommand(string accountCodePos)
        {
            if (OriginalTreeGridItems == null)
            {
                return;
            }

            // Picks the first item whose account code matches exactly. With no match, the
            // selection becomes null.
            treeGridViewModelCompose.SelectedItem = OriginalTreeGridItems.FirstOrDefault(t => t.Accountelement_Code == accountCodePos);
            // Scrolling is done only when the tree list itself reports a selected item.
            if (treelist.SelectedItem != null)
            {
                treelist.ScrollIntoView(treelist.SelectedItem);
            }
        }

        protected override void OnSelectedPortfoliosChanged(string portfolioMode, object[] items)
        {
            // The base handler runs first. After that, single-book mode reloads the book list, and
            // compose mode loads the compose details instead.
            base.OnSelectedPortfoliosChanged(portfolioMode, items);

            if (!IsCompose)
            {
                GetSelectBookID();
                return;
            }
            InitComposeInfo();

        }

        private void InitComposeInfo()
        {
            // The cast with "as" yields null when the provider returns a different type, and the
            // next line then dereferences it.
            composeInfo = Resolver.Default.Resolve<IPortfolioProvider>().GetSelectedComposeInfo(Module.Code, FloatWindowNames.FilterPanel) as ComposeFullInfo;
            accountBooks = composeInfo.GetAccountBooks();
        }

        private void SetAccountText(SelectItem selectItem)
        {
            if (selectItem == null)
            {
                return;
            }

            // A value that does not parse as a long leaves book_id at 0. So a bad value sets
            // AccountId to 0 rather than leaving it unchanged.
            long.TryParse(selectItem.Value, out long book_id);
            AccountId = book_id;
        }

        private void SetAccountNumber()
        {
            // Counts items whose code is not the empty string, so items with a null code are
            // counted too. The number of parent ids is then subtracted. Example: 12 coded items
            // and 3 parent ids give a record count of 9.
            long accountCount = OriginalTreeGridItems.Where(u => u.Accountelement_Code != "").Count();
            if (!IsCompose)
            {
                // Single-book mode labels the text with the selected book's display text. Compose
                // mode uses the compose name instead. Both fall back to an empty name when the
                // source is null.
                var accountText = AccountSelectedItem == null ? "" : AccountSelectedItem.Text;
                AccountText =
                    string.Format(
                    "核算账簿：{0}\t记录数：{1}",
                    accountText,
                    accountCount - ParentIdLists.Count);
            }
            else
            {
                var accountText = composeInfo == null ? "" : composeInfo.compose_name;
                AccountText =
                    string.Format(
                    "核算账簿：{0}\t记录数：{1}",
                    accountText,
                    accountCount - ParentIdLists.Count);
            }
        }

        /// <summary>
        /// 设置科目级次
        /// </summary>
        private void SetAccountLevel()
        {
            // With no search results, the level list and its selection stay as they were.
            if (OriginalTreeGridItems.Count == 0)
            {
                return;
            }

            // IsLoad stays true while the list is cleared and refilled, and is reset before the
            // first entry is selected.
            IsLoad = true;
            //科目级次
            AccountLevelItemsSource.Clear();
            // When the grid reports a maximum level of 0, four fixed levels are offered with
            // values "0" to "3".
            if (treeGridViewModelCompose.MaxLevel == 0)
            {
                AccountLevelItemsSource.Add(new SelectItem()
                {
                    Text = "一级科目",
                    Value = "0"
                });
                AccountLevelItemsSource.Add(new SelectItem()
                {
                    Text = "二级科目",
                    Value = "1"
                });
                AccountLevelItemsSource.Add(new SelectItem()
                {
                    Text = "三级科目",
                    Value = "2"
                });
                AccountLevelItemsSource.Add(new SelectItem()
                {
                    Text = "四级科目",
                    Value = "3"
                });
            }
            else
            {
                // Otherwise there is one entry per level from 1 to MaxLevel + 1, valued "1"
                // upward. Example: MaxLevel 2 gives the first, second and third levels with values
                // "1", "2" and "3".
                for (int i = 1; i <= treeGridViewModelCompose.MaxLevel + 1; i++)
                {
                    AccountLevelItemsSource.Add(new SelectItem()
                    {
                        Text = String.Format("{0}级科目", GetNumberAccountName(i)),
                        Value = i.ToString()
                    });
                }
            }
            IsLoad = false;
            if (AccountLevelItemsSource.Count > 0)
            {
                AccountLevelSelectedItem = AccountLevelItemsSource[0];
            }
        }

        private string GetNumberAccountName(int number)
        {
            string result = string.Empty;
            // Only 1 through 9 map to a numeral. Any other number returns the empty string, so
            // level 10 would be labelled with no numeral.
            switch (number)
            {
                case 1:
                    result = "一";
                    break;
                case 2:
                    result = "二";
                    break;
                case 3:
                    result = "三";
                    break;
                case 4:
                    result = "四";
                    break;
                case 5:
                    result = "五";
                    break;
                case 6:
                    result = "六";
                    break;
                case 7:
                    result = "七";
                    break;
                case 8:
                    result = "八";
                    break;
                case 9:
                    result = "九";
                    break;
                default:
                    break;
            }
            return result;

        }

        private void GetSelectBookID()
        {
            // Without a registered portfolio provider, the book list is left unchanged.
            IPortfolioProvider provide = Resolver.Default.Resolve<IPortfolioProvider>();
            if (provide == null)
            {
                return;
            }

            //获取组合/账簿 信息
            AccountBook[] accountBooks = provide.GetSelectedAccountBookInfos(base.Module.Code,
                FloatWindowNames.FilterPanel, SearchLogic.Union);
            // The list is rebuilt only when the first returned book is non-null. Otherwise the
            // previous items and selection remain.
            if (accountBooks.Length > 0 && accountBooks[0] != null)
            {
                ObservableCollection<SelectItem> items = new ObservableCollection<SelectItem>();
                for (int i = 0; i < accountBooks.Length; i++)
                {
                    AccountBook book = accountBooks[i];
                    // The display text combines the book code in brackets with the book name.
                    // SetAccountText later parses the value as the numeric book id.
                    items.Add(new SelectItem()
                    {
                        Text = string.Format(@"[{0}] {1}", book.book_code, book.book_name),
                        Value = book.book_id
                    });
                }
                this.AccountItemsSource = items;
                if (items.Count > 0)
                {
                    AccountSelectedItem = items[0];
                }
            }
        }

        private void SetColumnDefinitionsAuto()
        {
            // Every column in the button grid is sized to its content.
            for (int i = 0; i < grdButton.ColumnDefinitions.Count; i++)
            {
                grdButton.ColumnDefinitions[i].Width = GridLength.Auto;
            }
        }

        private void ResetProperty()
        {
            try
            {
                // The clearing is queued at Render priority, so it runs after this method returns
                // rather than immediately.
                Resolver.Default.Resolve<IDispatcher>().BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GroupTreeListView.Clear();
                    AccountText = "";
                    DateRange = "";
                }));
            }
            finally
            {
                // Busy indicators close as soon as the clearing is queued, even if resolving the
                // dispatcher or queuing throws.
                CloseAllBusy();
            }
        }

        private void GetAccountBalanceList()
        {
            // Nothing is queried until the conditions dialog has supplied parameters.
            if (accountBalanceDictionary == null)
            {
                return;
            }

            // An AccountId of -1 stops the query with a warning instead of searching.
            if (AccountId == -1)
            {
                Resolver.Default.Resolve<IMessageBox>().Show("无账簿权限，无法查询，请联系系统管理员！", "提示", Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning);
                return;
            }

            // Writes the current AccountId into the shared dictionary, overwriting any earlier
            // value, so the search always uses the presently selected book.
            if (accountBalanceDictionary.ContainsKey("book_id"))
            {
                accountBalanceDictionary["book_id"] = AccountId;
            }
            else
            {
                accountBalanceDictionary.Add("book_id", AccountId);
            }
            AccountBalanceQueryParam reportPrm = new AccountBalanceQueryParam();
            reportPrm.book_id = AccountId;
            // The indexer throws KeyNotFoundException if the dialog omitted start_date, end_date
            // or account_code.
            reportPrm.begin_date = accountBalanceDictionary["start_date"].ToString();
            reportPrm.end_date = accountBalanceDictionary["end_date"].ToString();
            reportPrm.element_code = accountBalanceDictionary["account_code"].ToString();

            // The search and the grid refresh run together as one queued dispatcher action.
            Resolver.Default.Resolve<IDispatcher>().BeginInvoke(new Action(() =>
            {
                // The full result is kept in OriginalTreeGridItems. Location lookup, level
                // building and record counting all read from it.
                OriginalTreeGridItems = service.Search_Account_Balance(accountBalanceDictionary);
                SetDisplayQuantity();
                // The grid is cleared and given the compose flag before any items are added.
                treeGridViewModelCompose.Clear();
                treeGridViewModelCompose.IsCompose = IsCompose;
                // Only items without children are added directly to the grid.
                treeGridViewModelCompose.AddRange(OriginalTreeGridItems.Where(u => u.Children.Count() == 0));
                // These three calls depend on OriginalTreeGridItems and the grid contents being
                // set first.
                SetAccountLevel();
                SetRowVisibility();
                SetAccountNumber();
            }));
        }

        #endregion
    }
}
