/*
 * Builds a printable account balance table from the tree grid, then previews it or exports it to
 * Excel. PrintTable lays out a title row and a two-level header whose column groups depend on
 * which display items are both enabled and checked. It then adds one column definition per header
 * column and data rows that a PrintRowWriter appends from row 3 onward over OriginalTreeGridItems.
 * The finished PrintDataTable goes to a PrintDesigner: View mode opens a maximized preview dialog,
 * and Execute mode writes an Excel file and opens it. Any failure is logged and shown as an error
 * toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Export;
using Lorrolor.Logging;
using Lorrolor.Models;
using Lorrolor.Print;
using System.Data;
using System.Drawing.Printing;
using System.Drawing;
using Lorrolor.Controls;
using System.Text;
using Lorrolor.Controls.Business;
using System.Windows;



namespace Lorrolor.Components.AccountBalance {
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic {

        /// <summary>
        /// Fills one PrintDataTable in a fixed order: title header, column header cells, column
        /// definitions, data rows and row definitions. The order matters because the header pass
        /// leaves columnIndex at the total column count, and both the column definitions and the
        /// row writer depend on that value.
        /// </summary>
        private void PrintTable() {
            try {
                // 判断机器上是否安装打印机
                PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;
                // Returns silently when the collection is null, so nothing is previewed or
                // exported and no toast is shown.
                if(installedPrinters == null)
                    return;
                //PrintDataTable
                PrintDataTable printDataTable = new PrintDataTable();
                // row and columnIndex are cursors into the print grid; columnIndex is advanced
                // once per leaf header cell and becomes the column count.
                int row = 0, columnIndex = 0;
                //rowDefination 目标Grid行定义
                List<PrintRowDefination> rowDefination = new List<PrintRowDefination>();
                //PriHeaderDatas(Grid信息的数据源)
                List<PrintDataGrid> priHeaderDataGrids = new List<PrintDataGrid>();
                // Title cell on row 0 with a fixed span of 39 columns and no border, kept apart
                // from the column headers in PriHeaderDatas.
                priHeaderDataGrids.Add(new PrintDataGrid() {
                    Row = 0,
                    ColumnSpan = 39,
                    FontSize = 18,
                    Content = "科目余额表",
                    BorderThickness = new PrintBorderThickness(0),
                });
                // Header and row definitions are collected in separate lists; rowDefination is
                // later shared with the row writer, which can append further rows.
                printDataTable.PriHeaderDatas = priHeaderDataGrids;
				
				//定义Grid0行高度为80
                rowDefination.Add(new PrintRowDefination(0, 80));

                // Every header cell below uses this background so the header band prints shaded.
                Color defaultBackColor = Color.LightGray;
                // Rows 1 and 2 are the two header levels: group titles on row 1, and
                // debit/credit/quantity/original-currency sub-headers on row 2.
                rowDefination.Add(new PrintRowDefination(1, 70));
                rowDefination.Add(new PrintRowDefination(2, 70));

                // A non-null treeGridViewModelCompose overrides this view model's own IsCompose;
                // when true, a currency column is added after the account name.
                bool iscompose = treeGridViewModelCompose != null ? treeGridViewModelCompose.IsCompose : this.IsCompose;

                // Only items that are both enabled and checked count, so a checked but disabled
                // column is left out of the printout.
                List<SelectItem> exportSelectItems = ReportHelper.ToList<SelectItem>(DisplayCheckedItems).
                    Where(s => s.IsEnabled && s.IsChecked).ToList();
                bool isHaveQuantityColumn = false, isHaveOriColumn = false,
                    isHavePeriodBeginBalanceColumn = false,
                    isHavePeriodEndBalanceColumn = false, isHaveYearBalanceColumn = false,
                    isHaveAccPeriodDebiBalanceColumn = false, isHaveAccYearDebiBalanceColumn = false,
                    isHaveAccBalanceColumn = false;
                // Each flag is set by matching an item's Data string against the enum member's
                // name; Data must hold exactly that name for the group to appear.
                isHaveQuantityColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.QuantityColumn.ToString()));
                isHaveOriColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.OriColumn.ToString()));
                isHaveYearBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.YearBalanceColumn.ToString()));
                isHavePeriodBeginBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.PeriodBeginBalanceColumn.ToString()));
                isHavePeriodEndBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.PeriodEndBalanceColumn.ToString()));
                isHaveAccPeriodDebiBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.AccPeriodDebiBalanceColumn.ToString()));
                isHaveAccYearDebiBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.AccYearDebiBalanceColumn.ToString()));
                isHaveAccBalanceColumn = exportSelectItems.Exists(c => c.Data.Equals(AccountBalanceFaTreeGridColumnEnum.AccBalanceColumn.ToString()));
                // When no balance or amount group is selected, nothing is placed on row 2, so the
                // fixed columns span only row 1 instead of both header rows.
                int rowSpanNum = 2;
                if(!isHaveYearBalanceColumn && !isHavePeriodBeginBalanceColumn && !isHavePeriodEndBalanceColumn && !isHaveAccPeriodDebiBalanceColumn && !isHaveAccYearDebiBalanceColumn && !isHaveAccBalanceColumn)
                    rowSpanNum = 1;

                // Counts how many of the optional quantity and original-currency sub-columns are
                // absent (0 to 2). Each group's span is reduced by this count. Example: quantity
                // shown and original currency hidden gives 1, so a four-wide group spans 3 columns
                // (debit, credit, quantity).
                int quantityAndOriColumn = 0;
                if(!isHaveQuantityColumn)
                    quantityAndOriColumn++;
                if(!isHaveOriColumn)
                    quantityAndOriColumn++;

                List<PrintDataGrid> priDataGrids = new List<PrintDataGrid>();
                // Column 0 is the account code and column 1 the account name; both are fixed and
                // always present.
                columnIndex = 0;
                //创建一行一列的表格
                priDataGrids.Add(new PrintDataGrid() {
					Row= 1,RowSpan= rowSpanNum,Column= columnIndex++,
					Content="科目\r\n编码",Background= defaultBackColor
				});
                priDataGrids.Add(new PrintDataGrid() {
                    Row = 1,RowSpan = rowSpanNum,Column = columnIndex++,
                    Content = "科目\r\n名称",Background = defaultBackColor
                });
                // The currency column takes the next index only in compose mode, shifting every
                // later group right by one.
                if(iscompose){
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, RowSpan = rowSpanNum, Column = columnIndex++,
                        Content = "币种",Background = defaultBackColor
                    });
                }
                // Group pattern used by every block below: the row-1 title is placed at the
                // current columnIndex without advancing it, then each row-2 sub-cell advances it.
                // The title therefore starts above its first sub-cell, and its span equals the
                // number of sub-cells added.
                if(isHaveYearBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1,Column = columnIndex,ColumnSpan = 4 - quantityAndOriColumn,
                        Content = "年    初    余    额",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2,Column = columnIndex++,
                        Content = "借   方",Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    // Quantity and original-currency sub-cells are added only when selected, which
                    // matches the span reduction from quantityAndOriColumn.
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }


                // Same four-wide layout (debit, credit, optional quantity, optional original
                // currency) as the year-opening group, placed after it.
                if(isHavePeriodBeginBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 4 - quantityAndOriColumn,
                        Content = "本  期  期  初  余  额",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "借   方", Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                
                // Three-wide groups have only a credit sub-cell plus the optional pair, so their
                // span starts from 3 rather than 4.
                if(isHaveAccPeriodDebiBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "本   期   发   生",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // This block tests the same flag as the previous one, so when it is set both
                // groups are laid out next to each other with their own columns.
                if(isHaveAccPeriodDebiBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "累   计   发   生",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // Both this block and the next depend on the same flag, so setting it adds two
                // consecutive three-wide groups.
                if(isHaveAccYearDebiBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "年  初  至  期  末  余  额",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // Runs under the same condition as the block above and continues from the
                // columnIndex it left.
                if(isHaveAccYearDebiBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "年  初  至  本  期  合  计",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // Both this block and the next depend on the same flag; each adds its own credit
                // and optional sub-columns.
                if(isHaveAccBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "累     计     余     额",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // Laid out right after the previous group under the same condition, so setting
                // this flag adds columns for both.
                if(isHaveAccBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 3 - quantityAndOriColumn,
                        Content = "累   计   余   额   合   计",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
                // The period-end group is the last four-wide group and comes after all three-wide
                // groups, whatever order the flags were read in.
                if(isHavePeriodEndBalanceColumn) {
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 1, Column = columnIndex, ColumnSpan = 4 - quantityAndOriColumn,
                        Content = "期   末   余   额",
                        Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "借   方", Background = defaultBackColor
                    });
                    priDataGrids.Add(new PrintDataGrid() {
                        Row = 2, Column = columnIndex++,
                        Content = "贷   方", Background = defaultBackColor
                    });
                    if(isHaveQuantityColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "数量", Background = defaultBackColor
                        });
                    }
                    if(isHaveOriColumn) {
                        priDataGrids.Add(new PrintDataGrid() {
                            Row = 2, Column = columnIndex++,
                            Content = "原币", Background = defaultBackColor
                        });
                    }
                }
				
                // The accounting-item column always comes last, so its index equals the number of
                // columns before it.
                priDataGrids.Add(new PrintDataGrid() {
                    Row = 1,RowSpan = rowSpanNum,Column = columnIndex++,
                    Content = "核算\r\n项目",Background = defaultBackColor
                });
                
                // Headers holds only the column header cells; the title row stays in
                // PriHeaderDatas.
                printDataTable.Headers = priDataGrids;

                List<PrintColumnDefination> columnDefinations = new List<PrintColumnDefination>();
                // After the header pass columnIndex equals the column count. Example: not compose,
                // year-opening and period-end with quantity only: code 0, name 1, year-opening 2
                // to 4, period-end 5 to 7, accounting item 8, giving 9 definitions of width 23.
                for(int i = 0; i < columnIndex; i++) {
                    columnDefinations.Add(new PrintColumnDefination(i, 23));
                }
                printDataTable.ColumnDefinations = columnDefinations;

                //控制行
                row = 3;
                List<PrintDataGrid> dataGrids = new List<PrintDataGrid>();
                // If the selected level value does not parse as an integer, level stays 0 and is
                // passed to the writer as-is.
                int.TryParse(AccountLevelSelectedItem.Value, out int level);
                // The writer gets the same column flags and column count used for the header, so
                // its cells can line up under it. It also shares dataGrids and rowDefination by
                // reference, so whatever it appends ends up in this table.
                var writer = new PrintRowWriter {
                    iscompose = iscompose, owner = this, level = level, columnIndex = columnIndex, datas = dataGrids, row = row, rowDefination = rowDefination,
                    isHaveQuantityColumn = isHaveQuantityColumn, isHaveOriColumn = isHaveOriColumn, isHaveYearBalanceColumn = isHaveYearBalanceColumn,
                    isHavePeriodBeginBalanceColumn = isHavePeriodBeginBalanceColumn, isHavePeriodEndBalanceColumn = isHavePeriodEndBalanceColumn,
                    isHaveAccPeriodDebiBalanceColumn = isHaveAccPeriodDebiBalanceColumn, isHaveAccYearDebiBalanceColumn = isHaveAccYearDebiBalanceColumn,
                    isHaveAccBalanceColumn = isHaveAccBalanceColumn
                };
                // AddRow is called once per item in OriginalTreeGridItems, in list order.
                this.OriginalTreeGridItems.ForEach(writer.AddRow);
                // An empty result after the writer runs means no data cells were produced; the
                // user gets an error toast and nothing is printed or exported.
                if(dataGrids.Count == 0) {
                    this.ShowToast("没有数据需要导出！", ToastMode.Error, 2000);
                    return;
                }
                // Data and RowDefinations are set only after the writer has run, so they include
                // every appended cell and row.
                printDataTable.Data = dataGrids;
                printDataTable.RowDefinations = rowDefination;
                PrintDesigner print = new PrintDesigner(printDataTable);
                // The preview window and the export both run inside the delegate handed to the
                // resolved IDispatcher.
                Resolver.Default.Resolve<IDispatcher>().Invoke(new Action(delegate {
                    // Query modes other than View and Execute do nothing once the table has been
                    // built.
                    if(QueryMode == QueryMode.View) {
                        // A second printer check; when it returns null the preview is skipped
                        // without a message.
                        var settings = Lorrolor.Controls.ReportHelper.PrinterIsInstalled();
                        if(settings == null) {
                            return;
                        }
                        // The preview pulls its data from the designer's own Data, which was built
                        // from printDataTable.
                        print.DataQueryDelegate = delegate {
                            return print.Data;
                        };
                        Window window = new Window();
                        window.ShowInTaskbar = false;
                        window.Title = "打印预览";
                        PrintPreview printPreViewControl = new PrintPreview();
                        // The window is maximized only after the preview reports its load as
                        // complete.
                        printPreViewControl.LoadComplete += delegate {
                            window.WindowState = System.Windows.WindowState.Maximized;
                        };
                        window.Content = printPreViewControl;
                        printPreViewControl.SetPrintDesigner(print);
                        // ShowDialog blocks until the preview window is closed.
                        window.ShowDialog();
                    } else if(QueryMode == QueryMode.Execute) {
                        this.ShowToast("开始导出...", ToastMode.Info, 2000);
                        ExcelHelper excelHelper = new ExcelHelper();
                        // ExportExcel writes printDataTable and returns the file name, which is
                        // then opened with the system's default handler.
                        string fileName = excelHelper.ExportExcel(4, 5, 6, printDataTable,false);
                        this.ShowToast("导出成功！", ToastMode.Success, 2000);
                        System.Diagnostics.Process.Start(fileName);
                    }
                }));
            } catch(Exception exp) {
                // Exceptions thrown while building the table are logged here with the exception
                // object, so the stack trace is kept.
                Log.Default.Error("科目期初余额查询值导出数据失败", exp);
                // The toast shows only the exception message; the full details go to the log.
                string strMessage =string.Format("导出数据失败，原因如下：{0}。", exp.Message);
                this.ShowToast(strMessage, ToastMode.Error, 2000);
            }
        }
    }
}
