/*
 * Static helpers for an account balance report. They turn column selections into hidden or shown
 * columns on a spreadsheet-style report control or on a tree grid, and they decide which tree grid
 * rows to filter out when balances or period amounts are zero. They also fill report sheets from
 * remote data services. Column selections arrive as SelectItem values holding '|'-separated column
 * references, and the column methods skip two marker values that stand for the zero-row options.
 * LoadReportData walks report metadata group by group and calls ExpandDataTable, which runs the
 * service call, parses the XML reply and appends rows, with optional blank spacer rows. The class
 * keeps no state of its own and fills callers' lists in place.
 */
using Lorrolor.Controls;
using Lorrolor.Controls.Data;
using Lorrolor.Controls.Report;
using Lorrolor.Data.Cache;
using Lorrolor.Logging;
using Lorrolor.Models;
using Lorrolor.Net;
using HSUCF.WPF.Core;
using Lorrolor.Office.Excel;
using Lorrolor.Utils;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Lorrolor.Controls.Report.Internals;
using System.Xml;
using Lorrolor.Controls.Win;

namespace Lorrolor.Components.AccountBalance
{
    public class AccountBalanceHelper
    {
        public const string AccountBalanceParamsKey = "AccountBalanceParams";
        public const string AccountBalanceDetailParamsKey = "AccountBalanceDetailParams";


        /// <summary>
        /// 获取隐藏列
        /// </summary>
        /// <param name="hideColumns"></param>
        /// <returns></returns>
        public static List<int> GetHiddenColumns(IEnumerable hideColumns)
        {
            // The result holds each referenced column as ReportHelper.ToColumn(reference) + 1, one
            // higher than the values SetVisbleColumn passes to the report. Duplicates are kept,
            // and a null input gives an empty list.
            List<int> columns = new List<int>();
            if (hideColumns != null)
            {
                foreach (var item in hideColumns)
                {
                    // SelectItems whose value is one of the two zero-row marker options are row
                    // filters, not columns, so they are skipped. A value with two references
                    // separated by '|' yields two entries, and empty pieces from doubled
                    // separators are dropped.
                    if (item is SelectItem && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.BalanceZeroRow.ToString()) && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.OpenAmountZeroRow.ToString()) && !string.IsNullOrEmpty((item as SelectItem).Value))
                    {
                        string listValue = (item as SelectItem).Value;
                        foreach (var item2 in listValue.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!string.IsNullOrEmpty(item2))
                            {
                                var i = ReportHelper.ToColumn(item2) + 1;
                                columns.Add(i);
                            }
                        }
                    }
                    else if (item is string && item != null && !string.IsNullOrEmpty(item.ToString()))
                    {
                        var i = ReportHelper.ToColumn(item.ToString()) + 1;
                        columns.Add(i);
                    }
                }
            }
            return columns;
        }
        /// <summary>
        /// 设置可见列
        /// </summary>
        /// <param name="lorrolorReport">Hsfa报表控件</param>
        /// <param name="hideColumns">隐藏列</param>
        /// <param name="visbleColumns">可见列</param>
        public static void SetVisbleColumn(ILorrolorReport lorrolorReport, IEnumerable hideColumns, IEnumerable visbleColumns)
        {
            try
            {
                // BeginUpdate batches the column changes. The finally block makes EndUpdate run
                // even if a conversion or SetColumnHide throws partway.
                lorrolorReport.BeginUpdate();
                // Visible columns are applied before hidden ones, so a column named in both lists
                // ends up hidden.
                if (visbleColumns != null)
                {
                    foreach (var item in visbleColumns)
                    {
                        if (item is SelectItem && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.BalanceZeroRow.ToString()) && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.OpenAmountZeroRow.ToString()) && !string.IsNullOrEmpty((item as SelectItem).Value))
                        {
                            string listValue = (item as SelectItem).Value;
                            // Split keeps empty pieces here, unlike in GetHiddenColumns, so every
                            // piece is passed to ReportHelper.ToColumn.
                            foreach (var item2 in listValue.Split('|'))
                            {
                                var column = ReportHelper.ToColumn(item2);
                                lorrolorReport.SetColumnHide(column, false);
                            }
                        }
                        else if (item is string)
                        {
                            // Strings are one reference each. Items that are neither SelectItem
                            // nor string are ignored.
                            var column = ReportHelper.ToColumn(item.ToString());
                            lorrolorReport.SetColumnHide(column, false);
                        }

                    }

                }
                if (hideColumns != null)
                {
                    foreach (var item in hideColumns)
                    {
                        if (item is SelectItem && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.BalanceZeroRow.ToString()) && !(item as SelectItem).Value.Equals(AccountBalanceColumnEnum.OpenAmountZeroRow.ToString()) && !string.IsNullOrEmpty((item as SelectItem).Value))
                        {
                            string listValue = (item as SelectItem).Value;
                            foreach (var item2 in listValue.Split('|'))
                            {
                                var column = ReportHelper.ToColumn(item2);
                                lorrolorReport.SetColumnHide(column, true);
                            }
                        }
                        else if (item is string)
                        {
                            var column = ReportHelper.ToColumn(item.ToString());
                            lorrolorReport.SetColumnHide(column, true);
                        }
                    }

                }
            }
            finally
            {
                lorrolorReport.EndUpdate();
            }
        }
        /// <summary>
        /// 设置可见列(FaTreeGrid)
        /// </summary>
        /// <param name="faTreeGrid">树形表格控件</param>
        /// <param name="grid">表头布局</param>
        /// <param name="hideColumns">隐藏列</param>
        /// <param name="visbleColumns">可见列</param>
        public static void SetVisbleFaTreeGridColumn(FaTreeGrid faTreeGrid, Grid grid, IEnumerable hideColumns, IEnumerable visbleColumns)
        {
            // Only List<SelectItem> inputs are handled, and any other collection type is ignored.
            // The values here are plain numeric indexes used directly on both the header Grid's
            // ColumnDefinitions and the FaTreeGrid's Columns, so the two collections must stay
            // index-aligned.
            if (visbleColumns is List<SelectItem>)
            {
                (visbleColumns as List<SelectItem>).ForEach(obj =>
                {
                    if (!obj.Value.Equals(AccountBalanceFaTreeGridColumnEnum.BalanceZeroRow.ToString()) && !obj.Value.Equals(AccountBalanceFaTreeGridColumnEnum.OpenAmountZeroRow.ToString()))
                    {
                        string listValue = obj.Value;
                        foreach (var item2 in listValue.Split('|'))
                        {
                            int number;
                            // A piece that does not parse leaves number at 0, so it acts on column
                            // 0.
                            int.TryParse(item2, out number);
                            // Columns 2, 6 and 28 get a header width of 60 and every other shown
                            // column gets 120. For example, the value "6|7" sets column 6 to 60
                            // and column 7 to 120.
                            if (number == 2 || number == 6 || number == 28)
                            {
                                grid.ColumnDefinitions[number].Width = new System.Windows.GridLength(60);
                            }
                            else
                            {
                                grid.ColumnDefinitions[number].Width = new System.Windows.GridLength(120);
                            }
                            faTreeGrid.Columns[number].Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                });
                // A redraw is requested once after all shown columns are applied, and again after
                // the hidden ones.
                faTreeGrid.InvalidateVisual();
            }
            // Hiding runs after showing, so a column in both lists ends up collapsed with a zero
            // header width.
            if (hideColumns is List<SelectItem>)
            {
                (hideColumns as List<SelectItem>).ForEach(obj =>
                {
                    if (!obj.Value.Equals(AccountBalanceFaTreeGridColumnEnum.BalanceZeroRow.ToString()) && !obj.Value.Equals(AccountBalanceFaTreeGridColumnEnum.OpenAmountZeroRow.ToString()))
                    {
                        string listValue = obj.Value;
                        foreach (var item2 in listValue.Split('|'))
                        {
                            int number;
                            int.TryParse(item2, out number);
                            // A width of 0 on the header column keeps the header layout in step
                            // with the collapsed grid column.
                            grid.ColumnDefinitions[number].Width = new System.Windows.GridLength(0);
                            faTreeGrid.Columns[number].Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                });
                faTreeGrid.InvalidateVisual();
            }
        }
        /// <summary>
        /// 设置AH列隐藏
        /// </summary>
        /// <param name="lorrolorReport"></param>
        public static void SetColumnAHHidden(ILorrolorReport lorrolorReport)
        {
            try
            {
                lorrolorReport.BeginUpdate();
                ////通过列索引隐藏
                var column = ReportHelper.ToColumn(AccountbalanceReportLanguage.RES_13614);
                lorrolorReport.SetColumnHide(column, true);
            }
            finally
            {
                lorrolorReport.EndUpdate();
            }
        }
        /// <summary>
        /// 设置客户账户余额预警统计表T列U列V列隐藏
        /// </summary>
        /// <param name="lorrolorReport"></param>
        public static void SetColumnTUVHidden(ILorrolorReport lorrolorReport)
        {
            try
            {
                lorrolorReport.BeginUpdate();
                ////通过列索引隐藏
                var column = ReportHelper.ToColumn(AccountbalanceReportLanguage.RES_13694);
                lorrolorReport.SetColumnHide(column, true);
                column = ReportHelper.ToColumn(AccountbalanceReportLanguage.RES_13704);
                lorrolorReport.SetColumnHide(column, true);
                column = ReportHelper.ToColumn(AccountbalanceReportLanguage.RES_13714);
                lorrolorReport.SetColumnHide(column, true);
            }
            finally
            {
                lorrolorReport.EndUpdate();
            }
        }
        /// <summary>
        /// 设置余额为0和未期初值为0时，是否显示
        /// </summary>
        /// <param name="items"></param>
        /// <param name="dataList"></param>
        /// <param name="filterList"></param>
        public static void SetFaTreeGridRowVisible(List<SelectItem> items
            , List<AccountBalanceTreeGridViewModel> dataList, ref List<string> filterList)
        {
            // Selecting the BalanceZeroRow marker keeps rows whose end balance is zero. Selecting
            // OpenAmountZeroRow keeps rows whose current-period debit and credit are both zero.
            var balanceZero = items.Exists(p => p.Value.Equals(AccountBalanceColumnEnum.BalanceZeroRow.ToString()));
            var openZero = items.Exists(p => p.Value.Equals(AccountBalanceColumnEnum.OpenAmountZeroRow.ToString()));
            // A foreach over AsParallel evaluates the source in parallel but runs the body on the
            // enumerating thread, so the Add calls never run concurrently. The order of the
            // appended codes is not guaranteed to follow dataList. filterList is appended to, not
            // cleared.
            foreach (var result in dataList.AsParallel())
            {
                // Rows without an account code are never filtered.
                if (!string.IsNullOrEmpty(result.Accountelement_Code))
                {
                    bool balanceFlag = IsZero(result.Period_End_Balance);
                    bool openAmountFlag = IsZero(result.Cur_Period_Debit_Balance) && IsZero(result.Cur_Period_Credit_Balance);
                    // With neither option set, a row is filtered if either flag is true. With only
                    // BalanceZeroRow set, rows with openAmountFlag are filtered, and with only
                    // OpenAmountZeroRow set, rows with balanceFlag are filtered. With both set,
                    // nothing is filtered. For example, end balance 0, debit 50 and credit 0 with
                    // only OpenAmountZeroRow set gives balanceFlag true, so the code is filtered.
                    if (!balanceZero && !openZero)
                    {
                        if (balanceFlag || openAmountFlag)
                        {
                            //禁止显示
                            filterList.Add(result.Accountelement_Code);
                            // continue skips the branches below, which in this case would only
                            // reach the empty show branch.
                            continue;
                        }
                    }
                    if (balanceZero && !openZero && openAmountFlag)
                    {
                        //禁止显示
                        filterList.Add(result.Accountelement_Code);
                        //不显示 
                    }
                    else if (!balanceZero && !openZero)
                    {
                        //不处理 显示
                    }
                    else if (openZero && !balanceZero)
                    {
                        if (balanceFlag)
                        {
                            //禁止显示
                            filterList.Add(result.Accountelement_Code);
                            //不显示
                        }
                        else
                        {
                            //不处理 显示
                        }
                    }

                }
            }

        }


        /// <summary>
        /// 获取集合差
        /// </summary>
        /// <param name="source"></param>
        /// <param name="checkItemms"></param>
        /// <returns></returns>
        public static IEnumerable GetNotCheckedList(IEnumerable source, IEnumerable checkItemms)
        {
            var dataList = new List<SelectItem>();
            // A null check list returns source itself. Otherwise source is treated as a
            // List<SelectItem>, and its items are kept in order when their Value matches no Value
            // in checkItemms.
            if (checkItemms == null) return source;
            foreach (var obj in source as List<SelectItem>)
            {
                // An empty check list keeps every item.
                if (checkItemms != null && (checkItemms as IList).Count > 0)
                {
                    // checkItemms may be a List<SelectItem> or a List<object> holding SelectItems.
                    // A List<SelectItem> is not a List<object>, so a matched item reaches the
                    // second test with notInObjects false and is skipped. If checkItemms is any
                    // other IList type, both tests are false and every item is dropped.
                    bool notInSelectItems = checkItemms is List<SelectItem> && !(checkItemms as List<SelectItem>).Exists(f => f.Value.Equals(obj.Value));
                    if (!notInSelectItems)
                    {
                        bool notInObjects = checkItemms is List<object> && !(checkItemms as List<object>).Exists(f => (f as SelectItem).Value.Equals(obj.Value));
                        if (!notInObjects) { continue; }
                    }
                }
                dataList.Add(obj);
            }
            return dataList;
        }

        /// <summary>
        /// 判断是否为0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsZero(object value)
        {
            bool isEmpty = false;
            if (value == null)
            {
                isEmpty = true;
            }
            else
            {
                // Trailing zeros are trimmed first, then a trailing dot. "0.00" becomes "0." and
                // then "0", and "0" becomes "", so both count as zero. "10.0" becomes "10" and
                // "0.50" becomes "0.5", and neither counts. Null also counts as zero.
                isEmpty = value.ToString().TrimEnd('0').TrimEnd('.').Equals("0") || string.IsNullOrEmpty(value.ToString().TrimEnd('0').TrimEnd('.'));
            }
            return isEmpty;
        }

        /// <summary>
        /// 获取明细报表数据
        /// </summary>
        /// <param name="queryParam"></param>
        /// <param name="groupRangeList"></param>
        /// <param name="reportMetaData"></param>
        /// <param name="insertRows"></param>
        public static IEnumerable<SheetDataSource> LoadReportData(object queryParam, List<object> groupRangeList, LorrolorReportMetaData reportMetaData, List<InsertRowModel> insertRows = null)
        {
            // Returns null rather than an empty sequence when there is no metadata or when no
            // group produced rows. groupRangeList receives one GroupRange for each group that did
            // produce rows.
            if (reportMetaData == null)
                return null;

            var dataTables = new List<SheetDataSource>();
            reportMetaData.DataServiceGroups.ForEach(g =>
            {
                // Only a group's first data service map is used. A group missing its map, its
                // service or a non-empty range element is skipped silently.
                var mapping = g.DataServiceMaps.FirstOrDefault();
                if (mapping == null) return;

                var dataService = reportMetaData.DataServices.FirstOrDefault(s => s.Name == mapping.DataServiceMapName);
                if (dataService == null) return;

                var range = reportMetaData.RangeElements.FirstOrDefault(r => r.DataServiceGroup == g.Name);
                if (range == null || range.Elements == null || range.Elements.Count == 0)
                    return;

                var column = range.Column;
                var columnSpan = range.ColumnSpan;
                // Data starts at the last row of the range: Row 3 with RowSpan 2 starts at row 4.
                var row = range.Row + range.RowSpan - 1;
                var data = new DataTable();
                var groupRange = new GroupRange
                {
                    column = column,
                    column_span = columnSpan,
                    row = row
                };
                for (var i = column; i < column + columnSpan; i++)
                {
                    // One untyped column is added per spanned column. DataTable gives empty names
                    // default names, so columns are addressed by position only.
                    data.Columns.Add("", typeof(object));
                }
                // Maps each element's data key to its column, and duplicate keys make ToDictionary
                // throw. ExpandDataTable looks keys up by lower-cased XML attribute name, so keys
                // must be lower case to match.
                var keyColumnMapping = range.Elements.ToDictionary(el => el.DataItemKey, ev => ev.Column);
                AccountBalanceHelper.ExpandDataTable(mapping.MetaDataServerId, dataService.ServiceName, queryParam, keyColumnMapping, data, insertRows);

                if (data.Rows.Count == 0)
                    return;

                // row_span also counts any blank spacer rows added for insertRows.
                groupRange.row_span = data.Rows.Count;
                groupRangeList.Add(groupRange);
                dataTables.Add(new SheetDataSource(1, row, column, data));
            });

            if (dataTables.Count == 0)
                return null;

            return dataTables;
        }

        /// <summary>
        /// Calls the service, then appends one row for each child element of Table/data in the XML
        /// reply. Each attribute whose lower-cased name is in keyColumnMapping goes into column
        /// (mapped value - 1), so a mapped value of 1 fills the first DataTable column. A null
        /// result or a negative return_code leaves the table unchanged and logs nothing.
        /// </summary>
        public static void ExpandDataTable(string metaDataServerId, string api, object queryParam, Dictionary<string, int> keyColumnMapping, System.Data.DataTable mainData, List<InsertRowModel> insertRows)
        {
            var op = new ServiceOptionAttribute()
            {
                SID = metaDataServerId,
                ApiName = api
            };
            var execResult = ServiceProxy.Execute<object, Lorrolor.Utils.ExecuteResult>(queryParam, op);
            var childXPath = "Table/data";
            if (execResult != null && execResult.return_code >= 0)
            {
                try
                {
                    var d = execResult.data as string;
                    XmlDocument xml = new XmlDocument();
                    // A null resolver stops the parser from fetching external resources that the
                    // reply references.
                    xml.XmlResolver = null;
                    xml.LoadXml(d);
                    // The path is relative to the document: root element Table, child data, and
                    // the children of data are the rows.
                    var nodes = xml.SelectSingleNode(childXPath);
                    foreach (XmlElement node in nodes.ChildNodes)
                    {
                        var row = mainData.NewRow();
                        InsertRowModel insertRow = null;
                        foreach (XmlAttribute att in node.Attributes)
                        {
                            var column = 0;
                            if (keyColumnMapping.TryGetValue(att.Name.ToLower(), out column))
                            {
                                // Only the first insert rule matched by a row is kept. A rule
                                // matches when its Column equals the attribute's mapped column and
                                // its MatchValue equals the attribute value exactly.
                                if (insertRows != null && insertRow == null)
                                {
                                    insertRow = insertRows.Find(a => a.Column == column && a.MatchValue == att.Value);//判断匹配插入行
                                }
                                row[column - 1] = att.Value;
                            }
                        }
                        //判断是否插入空行
                        if (insertRow != null && insertRow.InsertBefore)// 在数据行开始插入
                        {
                            // A spacer is a blank NewRow added immediately before or after the
                            // matched data row, depending on InsertBefore.
                            mainData.Rows.Add(mainData.NewRow());
                        }
                        mainData.Rows.Add(row);
                        //判断是否插入空行
                        if (insertRow != null && !insertRow.InsertBefore)// 在数据行结尾插入
                        {
                            mainData.Rows.Add(mainData.NewRow());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while parsing or filling is logged and ends the loop. Rows
                    // already added stay in mainData, so the caller gets a partial table.
                    Log.Default.Error("展开报表数据失败", ex);
                }

            }

        }
        /// <summary>
        /// 根据账簿组合方案查询账簿资金
        /// </summary>
        /// <param name="compose"></param>
        /// <param name="accountBooks"></param>
        /// <returns></returns>
        public static Dictionary<string, FundInfo> GetBookIdFundInfo(ComposeFullInfo compose, AccountBook[] accountBooks)
        {
            // Reads the cached links between books and funds for the given books, then loads the
            // linked funds and indexes them by fund_id.
            var accountBookFunds = CacheReader.AccountBookFund.List(new { book_ids = accountBooks.Select(a => a.book_id).ToArray() });
            IList<FundInfo> fundMapping = CacheReader.FundInfo.List(new
            {
                fund_ids = accountBookFunds.Select(a => a.fund_id).ToArray()
            });
            var fundIdMapping = fundMapping.ToDictionary(a => a.fund_id, a => a);
            // The result maps book_id to its FundInfo, or to null when the fund is absent from the
            // cache. A duplicate book_id or fund_id makes ToDictionary throw ArgumentException.
            var retDict = accountBookFunds.ToDictionary(a => a.book_id, a =>
            {
                FundInfo info = null;
                fundIdMapping.TryGetValue(a.fund_id, out info);
                return info;
            });
            return retDict;
        }
    }
}
