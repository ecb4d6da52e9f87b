using Lorrolor.Components.AccountBalanceDetailed.Resources;
using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Logging;
using Lorrolor.Models;
using Lorrolor.Office.Excel;
using Lorrolor.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace Lorrolor.Components.AccountBalance
{
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        private bool BuildExcel(string path, string afileName)
        {
            Resolver.Default.Resolve<IDispatcher>().Invoke(new Action(() => ShowBusy("", false)));
            try
            {
                var fullName = Path.Combine(path, afileName);
                bool iscompose = vmForm_Cond != null ? vmForm_Cond.IsCompose : IsCompose;
                var dataColumn = new Dictionary<string, Tuple<DataColumn, Horizontal>>();
                dataColumn.Add(Strings.KItemName, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KItemName, Caption = Strings.TextItemName }, Horizontal.Left));
                dataColumn.Add(Strings.KType, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KType, Caption = Strings.TextHs }, Horizontal.Left));
                if (iscompose)
                {
                  dataColumn.Add(Strings.KRelatedPartyT, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KRelatedPartyT, Caption = Strings.TextRelatedParty }, Horizontal.Left));
                }
                dataColumn.Add(Strings.KCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrency, Caption = Strings.TextCurrency }, Horizontal.Center));


                dataColumn.Add(Strings.KStartingPeriodDate, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KStartingPeriodDate, Caption = Strings.KStartingPeriodDate }, Horizontal.Right));
                dataColumn.Add(Strings.KStartingPeriodforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KStartingPeriodforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KStartingPeriodCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KStartingPeriodCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KEndPeriodDate, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KEndPeriodDate, Caption = Strings.TextCurrentEndDate }, Horizontal.Right));
                dataColumn.Add(Strings.KEndPeriodforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KEndPeriodforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KEndPeriodCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KEndPeriodCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentRemeasurementforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentRemeasurementforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentRemeasurementCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentRemeasurementCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentDisposalCostsTransport, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentDisposalCostsTransport, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentDisposalCostsTransportCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentDisposalCostsTransportCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentOwnerhareforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentOwnerhareforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentOwnerhareCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentOwnerhareCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentProvisionforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentProvisionforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentProvisionCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentProvisionCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentCommitmentsProceedsforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentCommitmentsProceedsforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentCommitmentsProceedsCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentCommitmentsProceedsCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentRateforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentRateforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentRateCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentRateCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentReclassificationforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentReclassificationforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentReclassificationCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentReclassificationCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentCombinationforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentCombinationforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentCombinationCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentCombinationCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentDisposalforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentDisposalforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentDisposalCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentDisposalCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));

                dataColumn.Add(Strings.KCurrentOtherforeignCurrency, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentOtherforeignCurrency, Caption = Strings.TextAmountOriginalCurrency }, Horizontal.Right));
                dataColumn.Add(Strings.KCurrentOtherCarryingAmount, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentOtherCarryingAmount, Caption = Strings.TextCarryingAmount }, Horizontal.Right));
                
                dataColumn.Add(Strings.KCurrentEndTransferTo, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KCurrentEndTransferTo, Caption = Strings.TextCurrentEndTransferTo }, Horizontal.Left));

                dataColumn.Add(Strings.KClassificationOfCreditRisk, new Tuple<DataColumn, Horizontal>(new DataColumn() { ColumnName = Strings.KClassificationOfCreditRisk, Caption = Strings.TextClassificationOfCreditRisk }, Horizontal.Left));

                var dt = new DataTable();
                dt.TableName = Strings.TextSheetName;

                //界面里的最终数据源集合
                var tempMainTreeGridSource = MainTreeGridSource;

                int sheetIndex = 1;

                int count = 0;//集合里最外层项数
                string tempassureinitem = KFZ;//记录上一API父级项目代码
                var itemNoList = new List<string>();//暂存IDList

                var gridDisplayColumnsItems = new List<DataStyle>();
                var leftHorizontal = new CellStyle() { HorizontalAlignment = Horizontal.Left };
                var rightHorizontal = new CellStyle() { HorizontalAlignment = Horizontal.Right };
                var centerHorizontal = new CellStyle() { HorizontalAlignment = Horizontal.Center };

                Resolver.Default.Resolve<IDispatcher>().Invoke(new Action(() =>
                {


                    #region 根据界面显示的列名取出相应列，创建对应数据源


                    foreach (DataGridColumn item in MainTreeGrid.Columns)
                    {
                        if (item.Visibility != System.Windows.Visibility.Visible && ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString() == Strings.KCurrencyT)
                            continue;

                        if (item.Visibility != System.Windows.Visibility.Visible && ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString() == Strings.KRelatedpartyT)
                            continue;

                        if (item.Visibility != System.Windows.Visibility.Visible && ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString() == Strings.KClassificationOfCreditRisk)
                            continue;

                        if (item.Visibility != System.Windows.Visibility.Visible && ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString() == Strings.KRelatedPartyT)
                            continue;

                        var tempdatacolumn = dataColumn.FirstOrDefault(w => w.Key == ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString()).Value.Item1;
                        if (tempdatacolumn != null)
                        {
                            dt.Columns.Add(tempdatacolumn);

                            gridDisplayColumnsItems.Add(new DataStyle()
                            {
                                HAlign = dataColumn.FirstOrDefault(w => w.Key == ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path.ToString()).Value.Item2,
                                FormulaCell = new CellRange() { Col = sheetIndex - 1, Row = 0, Sheet = dt.TableName }
                            });

                            if (((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrency)
                            {
                                gridDisplayColumnsItems[sheetIndex - 1].HAlign = centerHorizontal.HorizontalAlignment;
                                gridDisplayColumnsItems[sheetIndex - 1].FormulaCell = new CellRange() { Col = sheetIndex + 1, Row = 0, Sheet = dt.TableName };
                            }
                            else if (((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KStartingPeriodforeignCurrency)
                            {
                                gridDisplayColumnsItems[sheetIndex - 1].HAlign = rightHorizontal.HorizontalAlignment;
                                gridDisplayColumnsItems[sheetIndex - 1].FormulaCell = new CellRange() { Col = sheetIndex - 4, Row = 0, Sheet = dt.TableName };
                            }
                            else if (((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KStartingPeriodCarryingAmount || 
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KEndPeriodCarryingAmount ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentDisposalCostsTransportCarryingAmount ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentOwnerhareCarryingAmount ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentProvisionCarryingAmount ||

                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentCommitmentsProceedsCarryingAmount ||
                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentRateCarryingAmount ||
                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentReclassificationCarryingAmount ||

                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentCombinationCarryingAmount ||
                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentDisposalCarryingAmount ||
                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentOtherCarryingAmount ||
                            ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentRemeasurementCarryingAmount ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentEndTransferTo ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KClassificationOfCreditRisk)
                            {
                                gridDisplayColumnsItems[sheetIndex - 1].HAlign = leftHorizontal.HorizontalAlignment;
                                gridDisplayColumnsItems[sheetIndex - 1].FormulaCell = new CellRange() { Col = sheetIndex - 2, Row = 0, Sheet = dt.TableName };
                            }
                            else if (((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KEndPeriodforeignCurrency ||
                                ((System.Windows.Data.Binding)item.ClipboardContentBinding).Path.Path == Strings.KCurrentRemeasurementforeignCurrency)
                            {
                                gridDisplayColumnsItems[sheetIndex - 1].HAlign = rightHorizontal.HorizontalAlignment;
                                gridDisplayColumnsItems[sheetIndex - 1].FormulaCell = new CellRange() { Col = sheetIndex - 7, Row = 0, Sheet = dt.TableName };
                            }

                            sheetIndex++;
                        }
                    }




                    #endregion


                    var MainTreeGridcount = MainTreeGridSource.Count;

                    if (MainTreeGridcount > 0)
                    {
                        DataRow dr;
                        //科目合计截取数组
                        string[] StrItemCodeGan;
                        int count_G = 0;
                        string array = KLingXing;
                        int arraycount = 0;
                        foreach (var item in tempMainTreeGridSource)
                        {
                            dr = dt.NewRow();
                            dr[dt.Columns[0]] = item.ItemName;
                            dr[dt.Columns[1]] = item.ItemType;
                            if (iscompose)
                            {
                                dr[dt.Columns[2]] = item.RelatedParty;
                                dr[dt.Columns[3]] = item.Currency;
                            }
                            else
                            {
                                dr[dt.Columns[2]] = item.Currency;
                            }
                            dr[iscompose ? dt.Columns[4] : dt.Columns[3]] = (string.IsNullOrWhiteSpace(item.BeginBalanceDate) ? string.Empty : DateTime.Parse(item.BeginBalanceDate).ToShortDateString());
                            dr[iscompose ? dt.Columns[5] : dt.Columns[4]] = (string.IsNullOrWhiteSpace(item.BeginBalanceFCurrAmount) ? string.Empty : decimal.Parse(item.BeginBalanceFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[6] : dt.Columns[5]] = (string.IsNullOrWhiteSpace(item.BeginBalanceAmount) ? string.Empty : decimal.Parse(item.BeginBalanceAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[7] : dt.Columns[6]] = (string.IsNullOrWhiteSpace(item.Date) ? string.Empty : DateTime.Parse(item.Date).ToShortDateString());
                            dr[iscompose ? dt.Columns[8] : dt.Columns[7]] = (string.IsNullOrWhiteSpace(item.EndFCurrAmount) ? string.Empty : decimal.Parse(item.EndFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[9] : dt.Columns[8]] = (string.IsNullOrWhiteSpace(item.EndAmount) ? string.Empty : decimal.Parse(item.EndAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[10] : dt.Columns[9]] = (string.IsNullOrWhiteSpace(item.ReMeasurementFCurrAmount) ? string.Empty : decimal.Parse(item.ReMeasurementFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[11] : dt.Columns[10]] = (string.IsNullOrWhiteSpace(item.ReMeasurementAmount) ? string.Empty : decimal.Parse(item.ReMeasurementAmount).ToString("#,0.00"));
                            
                            dr[iscompose ? dt.Columns[12] : dt.Columns[11]] = (string.IsNullOrWhiteSpace(item.TransFixedAssetFCurrAmount) ? string.Empty : decimal.Parse(item.TransFixedAssetFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[13] : dt.Columns[12]] = (string.IsNullOrWhiteSpace(item.TransFixedAssetAmount) ? string.Empty : decimal.Parse(item.TransFixedAssetAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[14] : dt.Columns[13]] = (string.IsNullOrWhiteSpace(item.CapitalPaidinFCurrAmount) ? string.Empty : decimal.Parse(item.CapitalPaidinFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[15] : dt.Columns[14]] = (string.IsNullOrWhiteSpace(item.CapitalPaidinAmount) ? string.Empty : decimal.Parse(item.CapitalPaidinAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[16] : dt.Columns[15]] = (string.IsNullOrWhiteSpace(item.AccrualFCurrAmount) ? string.Empty : decimal.Parse(item.AccrualFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[17] : dt.Columns[16]] = (string.IsNullOrWhiteSpace(item.AccrualAmount) ? string.Empty : decimal.Parse(item.AccrualAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[18] : dt.Columns[17]] = (string.IsNullOrWhiteSpace(item.DueAssumeFCurrAmount) ? string.Empty : decimal.Parse(item.DueAssumeFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[19] : dt.Columns[18]] = (string.IsNullOrWhiteSpace(item.DueAssumeAmount) ? string.Empty : decimal.Parse(item.DueAssumeAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[20] : dt.Columns[19]] = (string.IsNullOrWhiteSpace(item.RateFCurrAmount) ? string.Empty : decimal.Parse(item.RateFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[21] : dt.Columns[20]] = (string.IsNullOrWhiteSpace(item.RateAmount) ? string.Empty : decimal.Parse(item.RateAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[22] : dt.Columns[21]] = (string.IsNullOrWhiteSpace(item.BusinessCombinationsFCurrAmount) ? string.Empty : decimal.Parse(item.BusinessCombinationsFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[23] : dt.Columns[22]] = (string.IsNullOrWhiteSpace(item.BusinessCombinationsAmount) ? string.Empty : decimal.Parse(item.BusinessCombinationsAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[24] : dt.Columns[23]] = (string.IsNullOrWhiteSpace(item.DisposalFCurrAmount) ? string.Empty : decimal.Parse(item.DisposalFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[25] : dt.Columns[24]] = (string.IsNullOrWhiteSpace(item.DisposalAmount) ? string.Empty : decimal.Parse(item.DisposalAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[26] : dt.Columns[25]] = (string.IsNullOrWhiteSpace(item.OtherFCurrAmount) ? string.Empty : decimal.Parse(item.OtherFCurrAmount).ToString("#,0.00"));
                            dr[iscompose ? dt.Columns[27] : dt.Columns[26]] = (string.IsNullOrWhiteSpace(item.OtherAmount) ? string.Empty : decimal.Parse(item.OtherAmount).ToString("#,0.00"));

                            dr[iscompose ? dt.Columns[28] : dt.Columns[27]] = item.DesTransferTo;
                            dr[iscompose ? dt.Columns[29] : dt.Columns[28]] = item.ClassificationOfCreditRisk;

                            dt.Rows.Add(dr);

                            //| 子级合计

                            StrItemCodeGan = item.ItemNo.Split('.');

                            if (item.ItemNo != tempassureinitem && itemNoList.Count == 0)
                            {
                                itemNoList.Add(item.ItemNo);
                                count_G = itemNoList.Count;
                            }
                            else if (item.ItemNo != tempassureinitem && StrItemCodeGan[count - 1] == tempassureinitem)
                            {
                                count = StrItemCodeGan.Length;
                                count_G = itemNoList.Count;
                            }
                            else
                            {
                                count_G = 0;
                            }

                            #region 节点合计


                            var isZZ = false;
                            arraycount = tempassureinitem.Split('.').Length;
                            if (item.ItemNo.Length >= arraycount && item.ItemNo.Substring(0, arraycount) == tempassureinitem)
                            {
                                if (itemNoList.Count != 0)
                                {
                                    for (; count_G > 0; count_G--)//每次后续追加Len-Start或到Len截至
                                    {
                                        if (count_G >= 1)
                                        {
                                            isZZ = GetTotalInofFG(itemNoList[count_G - 1]);
                                        }

                                        if (isZZ)
                                        {
                                            if (itemNoList[count_G - 1] != tempassureinitem)
                                            {
                                                dr = dt.NewRow();
                                                dr[dt.Columns[0]] = string.Format(Strings.TextItemTotal, itemNoList[count_G - 1]);
                                                dt.Rows.Add(dr);
                                            }
                                        }

                                    }
                                }
                            }

                            #endregion

                            //| 子级合计
                            if (StrItemCodeGan[StrItemCodeGan.Length - 1] == KLingXing)
                            {
                                if (count == StrItemCodeGan.Length)
                                {
                                    count--;
                                }

                            }
                            if (item.ItemNo != array)//不等于零行项目
                            {
                                arraycount = array.Split('.').Length;
                                if (item.ItemNo.Length >= arraycount && item.ItemNo.Substring(0, arraycount) != array)
                                {
                                    itemNoList.Clear();
                                    if (StrItemCodeGan[StrItemCodeGan.Length - 1] != KLingXing)
                                    {
                                        GetTotalInofZZ(item.ItemNo);
                                        tempassureinitem = item.ItemNo;//记录更新父级代码
                                    }
                                    array = item.ItemNo;
                                }
                            }
                        }
                        //最后行
                        for (; count > 0; count--)//每次后续追加Len-Start或到Len截至
                        {
                            if (count == 1)
                            {
                                GetTotalInofFG(itemNoList[count - 1]);
                            }
                            else
                            {
                                GetTotalInofFG(tempassureinitem);
                                break;
                            }
                        }
                    }

                    if (Utils.IsFileInUse(fullName))
                    {
                        Resolver.Default.Resolve<IMessageBox>().Show(Strings.TextFileInUse, Strings.TextTemplateExport, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    var doc = Lorrolor.Office.Excel.WorkbookService.Create(fullName).PushData(dt, null, null, true, null, true, gridDisplayColumnsItems, Vertical.Center).AutoFilter(1).AppendFormat("PrintPage", ps => ps.AppendHeader(0, 0, LblbtUnitname.Content.ToString(), Horizontal.Center, Vertical.Top).AppendHeader(0, 0, Strings.TextDisclosureThirtySeven, Horizontal.Center, Vertical.Bottom));
                }));

                return true;


            }
            catch (Exception ex)
            {
                Log.Default.Error(ex.Message, ex);
                Resolver.Default.Resolve<IMessageBox>().Show(Strings.TextExport + Strings.TextTemplateException, Strings.TextTemplateExport, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                CloseAllBusy();
            }
        }
    }
}
