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
            if (dataTable == null || dataTable.Columns.Count == 0)
            {
                return null;
            }

            DataTable myDataTable = dataTable.Copy();
            //插入导出头
            DataRow titleRow = myDataTable.NewRow();
            titleRow[0] = title;
            myDataTable.Rows.InsertAt(titleRow, 0);
            //插入导出表头
            DataRow rowOne = myDataTable.NewRow();
            rowOne[0] = AccountText;

            rowOne[dataTable.Columns.Count - 2] = DateRange;
            myDataTable.Rows.InsertAt(rowOne, 1);
            //插入导出列名
            DataRow rowColumnName = myDataTable.NewRow();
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
            QLFGy5LpJV.Close();
        }

        private void _accountBalanceQueryConditionViewModel_Applied(object sender, EventArgs e)
        {
            BbQSwdFDXU = sender as Dictionary<string, object>;

            SetDateRange(BbQSwdFDXU);

            OnQuery();
            QLFGy5LpJV.Close();
        }

        private void SetDateRange(Dictionary<string, object> queryParam)
        {
            queryParam.TryGetValue("begin_date", out object begin_date);
            queryParam.TryGetValue("end_date", out object end_date);
            string strdate = "期间范围：{dataterange}";
            if (begin_date != null && end_date != null)
            {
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
            if (wNWSzUt2YR == null)
            {
                return;
            }

            g8BGergua7.SelectedItem = wNWSzUt2YR.FirstOrDefault(t => t.account_code == accountCodePos);
            if (xYyGGNh22C.SelectedItem != null)
            {
                xYyGGNh22C.ScrollIntoView(xYyGGNh22C.SelectedItem);
            }
        }

        protected override void OnSelectedPortfoliosChanged(string portfolioMode, object[] items)
        {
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
            KALGBDbiED = Resolver.Default.Resolve<IPortfolioProvider>().GetSelectedComposeInfo(Module.Code, FloatWindowNames.FilterPanel) as ComposeFullInfo;
            eR2GLOq1aN = KALGBDbiED.GetAccountBooks();
        }

        private void SetAccountText(SelectItem selectItem)
        {
            if (selectItem == null)
            {
                return;
            }

            long.TryParse(selectItem.Value, out long book_id);
            EImSuO9vyl = book_id;
        }

        private void SetAccountNumber()
        {
            long accountCount = wNWSzUt2YR.Where(u => u.account_code != "").Count();
            if (!IsCompose)
            {
                var accountText = AccountSelectedItem == null ? "" : AccountSelectedItem.Text;
                AccountText =
                    string.Format(
                    "核算账簿：{0}\t记录数：{1}",
                    accountText,
                    accountCount - R7WGTMAgNZ.Count);
            }
            else
            {
                var accountText = KALGBDbiED == null ? "" : KALGBDbiED.compose_name;
                AccountText =
                    string.Format(
                    "核算账簿：{0}\t记录数：{1}",
                    accountText,
                    accountCount - R7WGTMAgNZ.Count);
            }
        }

        /// <summary>
        /// 设置科目级次
        /// </summary>
        private void SetAccountLevel()
        {
            if (wNWSzUt2YR.Count == 0)
            {
                return;
            }

            RgMGV9goRR = true;
            //科目级次
            e87G2Th5O6.Clear();
            if (g8BGergua7.MaxLevel == 0)
            {
                e87G2Th5O6.Add(new SelectItem()
                {
                    Text = "一级科目",
                    Value = "0"
                });
                e87G2Th5O6.Add(new SelectItem()
                {
                    Text = "二级科目",
                    Value = "1"
                });
                e87G2Th5O6.Add(new SelectItem()
                {
                    Text = "三级科目",
                    Value = "2"
                });
                e87G2Th5O6.Add(new SelectItem()
                {
                    Text = "四级科目",
                    Value = "3"
                });
            }
            else
            {
                for (int i = 1; i <= g8BGergua7.MaxLevel + 1; i++)
                {
                    e87G2Th5O6.Add(new SelectItem()
                    {
                        Text = String.Format("{0}级科目", GetNumberAccountName(i)),
                        Value = i.ToString()
                    });
                }
            }
            RgMGV9goRR = false;
            if (e87G2Th5O6.Count > 0)
            {
                AccountLevelSelectedItem = e87G2Th5O6[0];
            }
        }

        private string GetNumberAccountName(int number)
        {
            string result = string.Empty;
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
            IPortfolioProvider provide = Resolver.Default.Resolve<IPortfolioProvider>();
            if (provide == null)
            {
                return;
            }

            //获取组合/账簿 信息
            AccountBook[] accountBooks = provide.GetSelectedAccountBookInfos(base.Module.Code,
                FloatWindowNames.FilterPanel, SearchLogic.Union);
            if (accountBooks.Length > 0 && accountBooks[0] != null)
            {
                ObservableCollection<SelectItem> items = new ObservableCollection<SelectItem>();
                for (int i = 0; i < accountBooks.Length; i++)
                {
                    AccountBook book = accountBooks[i];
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
            for (int i = 0; i < QYQGbDXt1r.ColumnDefinitions.Count; i++)
            {
                QYQGbDXt1r.ColumnDefinitions[i].Width = GridLength.Auto;
            }
        }

        private void ResetProperty()
        {
            try
            {
                Resolver.Default.Resolve<IDispatcher>().BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GroupTreeListView.Clear();
                    AccountText = "";
                    DateRange = "";
                }));
            }
            finally
            {
                CloseAllBusy();
            }
        }

        private void GetAccountBalanceList()
        {
            if (BbQSwdFDXU == null)
            {
                return;
            }

            if (EImSuO9vyl == -1)
            {
                Resolver.Default.Resolve<IMessageBox>().Show("无账簿权限，无法查询，请联系系统管理员！", "提示", Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning);
                return;
            }

            if (BbQSwdFDXU.ContainsKey("book_id"))
            {
                BbQSwdFDXU["book_id"] = EImSuO9vyl;
            }
            else
            {
                BbQSwdFDXU.Add("book_id", EImSuO9vyl);
            }
            AccountBalanceQueryParam reportPrm = new AccountBalanceQueryParam();
            reportPrm.book_id = EImSuO9vyl;
            reportPrm.begin_date = BbQSwdFDXU["begin_date"].ToString();
            reportPrm.end_date = BbQSwdFDXU["end_date"].ToString();
            reportPrm.element_code = BbQSwdFDXU["element_code"].ToString();

            Resolver.Default.Resolve<IDispatcher>().BeginInvoke(new Action(() =>
            {
                wNWSzUt2YR = hFCGv4Bgis.Search_Account_Balance(BbQSwdFDXU);
                SetDisplayQuantity();
                g8BGergua7.Clear();
                g8BGergua7.IsCompose = IsCompose;
                g8BGergua7.AddRange(wNWSzUt2YR.Where(u => u.Children.Count() == 0));
                SetAccountLevel();
                SetAccountNumber();
                SetRowVisibility();
            }));
        }

        #endregion
    }
}
