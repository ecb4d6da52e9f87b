/*
 * Exports the account-balance tree grid to an Excel file by building a DataTable whose columns
 * follow the grid's visible columns in display order. It fills one row per exported item and then
 * prepends a header row that carries group titles. A field-key dictionary links each grid column's
 * SortMemberPath to a localized DataColumn and an alignment, and that alignment picks the bold
 * header cell style recorded for the column. Merge regions for the two-level header are worked out
 * from the field keys. They are then combined with the styles and merges that
 * CreateSheetDataSource supplies before the sheet is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Lorrolor.Controls;
using Lorrolor.Controls.Data;
using TORREBEX.WPF.Controls;
using Lorrolor.Controls.Report;
using Lorrolor.Utils;
using Lorrolor.Data.Cache;
using System.Windows.Controls;
using System.Windows.Media;
using Lorrolor.Print;
using Lorrolor.Controls.Business;
using Lorrolor.Office.Excel;
using System.Windows.Controls.Primitives;
namespace Lorrolor.Components.AccountBalance
{
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        #region 导出处理

        /// <summary>
        /// Builds the table, styles and merges afresh on each call. The only state it reads is
        /// view-model state: the treelist columns, OriginalTreeGridItems, ParentIdLists, IsCompose,
        /// FundName and the FileName property.
        /// </summary>
        public override void ExportExcel(string FileName = "")
        {
            // An empty or whitespace argument falls back to the view model's FileName plus ".xls".
            // A supplied name is used exactly as given, extension included.
            if (string.IsNullOrWhiteSpace(FileName))
            {
                FileName = this.FileName + ".xls";
            }

            // ConvertFromString returns object, so the type test guards the cast. If the parse
            // does not yield a Color, the fixed ARGB value 255,168,186,208 becomes the header fill
            // colour instead.
            System.Windows.Media.Color color = ColorConverter.ConvertFromString("#4C9BC9") is System.Windows.Media.Color ? (System.Windows.Media.Color)ColorConverter.ConvertFromString("#4C9BC9") : System.Windows.Media.Color.FromArgb(255, 168, 186, 208);
            // Three alignments drive the header styles. The direction and currency columns are
            // centered, the subject code is left-aligned, and every other column, subject name
            // included, is right-aligned.
            Horizontal dirClmAlign = Horizontal.Center;
            Horizontal normalClAlign = Horizontal.Right;
            Horizontal accClmAlign = Horizontal.Left;
            // Keys are the grid columns' SortMemberPath values. Each value pairs a new DataColumn,
            // named with the localized caption, with the alignment of its header cell. The key
            // text matters beyond lookup, because the header-grouping step counts columns by key
            // prefix such as "Year_Begin" or "Acc_Credit".
            Dictionary<string, Tuple<System.Data.DataColumn, Horizontal>> ColumnInfos = new Dictionary<string, Tuple<DataColumn, Horizontal>>();
            ColumnInfos.Add("Accountelement_Code", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_SubjectCode, typeof(string)), accClmAlign));
            ColumnInfos.Add("Accountelement_Name", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_SubjectName, typeof(string)), normalClAlign));
            // FundName is the view model's own string. It serves both as the column name here and
            // as the index into each row further down.
            ColumnInfos.Add("FundName", new Tuple<DataColumn, Horizontal>(new DataColumn(FundName, typeof(string)), normalClAlign));
            // Each period group starts with an anchor column, which is either a direction column
            // or a debit/credit balance column. The header loop writes the group title and its
            // horizontal merge at that anchor.
            ColumnInfos.Add("Nc_Accountelement_Dir", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.IsectExpenseReimburseInfo_NcDir, typeof(string)), dirClmAlign));
            ColumnInfos.Add("Year_Begin_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_YearBeginBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Year_Begin_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_YearBeginQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Year_Begin_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_YearBeginOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Qc_Accountelement_Dir", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.IsectExpenseReimburseInfo_QcDir, typeof(string)), dirClmAlign));
            ColumnInfos.Add("Period_Begin_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodBeginBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Period_Begin_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodBeginQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Period_Begin_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodBeginOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Debit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodDebitBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Debit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodDebitQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Debit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodDebitOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Credit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodCreditBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Credit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodCreditQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Cur_Period_Credit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_CurPeriodCreditOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Debit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearDebitBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Debit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearDebitQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Debit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearDebitOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Credit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearCreditBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Credit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearCreditQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Year_Credit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccYearCreditOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Debit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccDebitBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Debit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccDebitQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Debit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccDebitOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Credit_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccCreditBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Credit_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccCreditQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Acc_Credit_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_AccCreditOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Qm_Accountelement_Dir", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.IsectExpenseReimburseInfo_QmDir, typeof(string)), dirClmAlign));
            ColumnInfos.Add("Period_End_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodEndBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Period_End_Quantity", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodEndQuantity, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Period_End_Ori_Balance", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_PeriodEndOriBalance, typeof(decimal)), normalClAlign));
            ColumnInfos.Add("Original_Currency", new Tuple<DataColumn, Horizontal>(new DataColumn(LorrolorLanguage.Base_OriginalCurrency, typeof(string)), dirClmAlign));

            // Columns are added only for visible grid columns that have an entry in ColumnInfos.
            // As a result, dtv's column order equals the grid's visible display order, and
            // columnIndex equals each DataColumn's position in dtv.
            DataTable dtv = new DataTable();
            int columnIndex = 0;
            // Holds one DataStyle per exported column, all on RowIndex 0, each carrying the bold
            // style that matches the column's alignment. These styles are later placed ahead of
            // the ones from CreateSheetDataSource.
            List<DataStyle> _datastyles = new List<DataStyle>();
            CellStyle leftStyle = Lorrolor.Office.Excel.Style.Factory.GetCellStyleLeft(color, new Dictionary<string, string> { { "fontbold", "true" } });
            CellStyle rightStyle = Lorrolor.Office.Excel.Style.Factory.GetCellStyleRight(color, new Dictionary<string, string> { { "fontbold", "true" } });
            CellStyle centerStyle = Lorrolor.Office.Excel.Style.Factory.GetCellStyleCenter(color, new Dictionary<string, string> { { "fontbold", "true" } });

            // Only visible grid columns are exported. A visible column whose SortMemberPath has no
            // ColumnInfos entry is skipped and does not advance columnIndex.
            var columns = treelist.Columns.ToList().FindAll(p => p.Visibility == Visibility.Visible);
            columns.ForEach(obj =>
            {
                Tuple<System.Data.DataColumn, Lorrolor.Office.Excel.Horizontal> columnInfo;
                // Each ColumnInfos entry owns a single DataColumn instance. If two visible grid
                // columns shared the same SortMemberPath, the second Add would throw, because that
                // DataColumn would already belong to dtv.
                if (ColumnInfos.TryGetValue(obj.SortMemberPath, out columnInfo))
                {
                    //标题、表头与数据同列写入，列类型放宽为 object
                    columnInfo.Item1.DataType = typeof(object);
                    // The type is widened before Add, while the column is still detached and
                    // empty. Without the widening, writing a group title string into a balance
                    // column of the header row would fail conversion to decimal.
                    dtv.Columns.Add(columnInfo.Item1);
                    DataStyle style = new DataStyle
                    {
                        RowIndex = 0,
                        ColumnIndex = columnIndex++
                    };
                    // The three checks are independent rather than else-if. The dictionary only
                    // uses Left, Right and Center, so every style gets exactly one of the three
                    // shared CellStyle instances.
                    if (columnInfo.Item2 == Lorrolor.Office.Excel.Horizontal.Left)
                        style.CellStyle = leftStyle;
                    if (columnInfo.Item2 == Lorrolor.Office.Excel.Horizontal.Right)
                        style.CellStyle = rightStyle;
                    if (columnInfo.Item2 == Lorrolor.Office.Excel.Horizontal.Center)
                        style.CellStyle = centerStyle;
                    _datastyles.Add(style);
                }
            });
            // Each item becomes one row, in the order of OriginalTreeGridItems. A return inside
            // the lambda acts like continue: it skips that item without ending the loop.
            OriginalTreeGridItems.ForEach(
                u =>
                {
                    // In compose mode, leaf items that carry a subject code are left out, so only
                    // items with children, plus childless items with an empty code, remain. For
                    // example, with IsCompose true, a childless item coded "1001" is skipped,
                    // while a childless item with an empty code is kept.
                    if (IsCompose && u.Children.Count == 0 && !string.IsNullOrEmpty(u.Accountelement_Code))
                        return;
                    // Regardless of compose mode, any item whose subject code appears in
                    // ParentIdLists is excluded.
                    if (ParentIdLists.Contains(u.Accountelement_Code))
                        return;
                    DataRow row = dtv.NewRow();
                    // Code and name are written without a Contains check, and so is FundName under
                    // IsCompose. The export therefore relies on those columns being among the
                    // exported ones. Indexing a column that dtv lacks throws, and because this
                    // runs outside the try block, the error is not passed to ShowException.
                    row[LorrolorLanguage.Base_SubjectCode] = u.Accountelement_Code;
                    row[LorrolorLanguage.Base_SubjectName] = u.Accountelement_Name;
                    if (IsCompose)
                        row[FundName] = u.FundName;
                    // Every other field is written only when its column was exported, so hiding a
                    // grid column simply drops that value from the file.
                    if (dtv.Columns.Contains(LorrolorLanguage.IsectExpenseReimburseInfo_NcDir))
                        row[LorrolorLanguage.IsectExpenseReimburseInfo_NcDir] = u.Nc_Accountelement_Dir;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_YearBeginBalance))
                        row[LorrolorLanguage.Base_YearBeginBalance] = u.Year_Begin_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_YearBeginQuantity))
                        row[LorrolorLanguage.Base_YearBeginQuantity] = u.Year_Begin_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_YearBeginOriBalance))
                        row[LorrolorLanguage.Base_YearBeginOriBalance] = u.Year_Begin_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.IsectExpenseReimburseInfo_QcDir))
                        row[LorrolorLanguage.IsectExpenseReimburseInfo_QcDir] = u.Qc_Accountelement_Dir;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodBeginBalance))
                        row[LorrolorLanguage.Base_PeriodBeginBalance] = u.Period_Begin_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodBeginQuantity))
                        row[LorrolorLanguage.Base_PeriodBeginQuantity] = u.Period_Begin_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodBeginOriBalance))
                        row[LorrolorLanguage.Base_PeriodBeginOriBalance] = u.Period_Begin_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodDebitBalance))
                        row[LorrolorLanguage.Base_CurPeriodDebitBalance] = u.Cur_Period_Debit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodDebitQuantity))
                        row[LorrolorLanguage.Base_CurPeriodDebitQuantity] = u.Cur_Period_Debit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodDebitOriBalance))
                        row[LorrolorLanguage.Base_CurPeriodDebitOriBalance] = u.Cur_Period_Debit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodCreditBalance))
                        row[LorrolorLanguage.Base_CurPeriodCreditBalance] = u.Cur_Period_Credit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodCreditQuantity))
                        row[LorrolorLanguage.Base_CurPeriodCreditQuantity] = u.Cur_Period_Credit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_CurPeriodCreditOriBalance))
                        row[LorrolorLanguage.Base_CurPeriodCreditOriBalance] = u.Cur_Period_Credit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearDebitBalance))
                        row[LorrolorLanguage.Base_AccYearDebitBalance] = u.Acc_Year_Debit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearDebitQuantity))
                        row[LorrolorLanguage.Base_AccYearDebitQuantity] = u.Acc_Year_Debit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearDebitOriBalance))
                        row[LorrolorLanguage.Base_AccYearDebitOriBalance] = u.Acc_Year_Debit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearCreditBalance))
                        row[LorrolorLanguage.Base_AccYearCreditBalance] = u.Acc_Year_Credit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearCreditQuantity))
                        row[LorrolorLanguage.Base_AccYearCreditQuantity] = u.Acc_Year_Credit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccYearCreditOriBalance))
                        row[LorrolorLanguage.Base_AccYearCreditOriBalance] = u.Acc_Year_Credit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccDebitBalance))
                        row[LorrolorLanguage.Base_AccDebitBalance] = u.Acc_Debit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccDebitQuantity))
                        row[LorrolorLanguage.Base_AccDebitQuantity] = u.Acc_Debit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccDebitOriBalance))
                        row[LorrolorLanguage.Base_AccDebitOriBalance] = u.Acc_Debit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccCreditBalance))
                        row[LorrolorLanguage.Base_AccCreditBalance] = u.Acc_Credit_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccCreditQuantity))
                        row[LorrolorLanguage.Base_AccCreditQuantity] = u.Acc_Credit_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_AccCreditOriBalance))
                        row[LorrolorLanguage.Base_AccCreditOriBalance] = u.Acc_Credit_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.IsectExpenseReimburseInfo_QmDir))
                        row[LorrolorLanguage.IsectExpenseReimburseInfo_QmDir] = u.Qm_Accountelement_Dir;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodEndBalance))
                        row[LorrolorLanguage.Base_PeriodEndBalance] = u.Period_End_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodEndQuantity))
                        row[LorrolorLanguage.Base_PeriodEndQuantity] = u.Period_End_Quantity;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_PeriodEndOriBalance))
                        row[LorrolorLanguage.Base_PeriodEndOriBalance] = u.Period_End_Ori_Balance;
                    if (dtv.Columns.Contains(LorrolorLanguage.Base_OriginalCurrency))
                        row[LorrolorLanguage.Base_OriginalCurrency] = u.Original_Currency;
                    // Data rows are added before the header row exists; the header row is inserted
                    // at position 0 afterwards.
                    dtv.Rows.Add(row);
                }
            );
            // headerRow holds the group titles. It is created from dtv, so it has the same widened
            // object-typed columns.
            DataRow headerRow = dtv.NewRow();
            List<MergePoint> MergePoints = new List<MergePoint>();
            List<DataColumn> _ShowHeaderColumns = new List<DataColumn>();
            //表头分组按字段键（如 Year_Begin_Balance）计数，列名是显示标题
            foreach (DataColumn column in dtv.Columns)
            {
                // Maps each exported DataColumn back to its field key by reference equality on the
                // dictionary value. The result is a list, in dtv's column order, whose names are
                // keys such as Period_End_Quantity. First always finds a match, because every dtv
                // column came from ColumnInfos.
                _ShowHeaderColumns.Add(new DataColumn(ColumnInfos.First(c => c.Value.Item1 == column).Key));
            }
            for (int k = 0; k < dtv.Columns.Count; k++)
            {
                DataColumn column = dtv.Columns[k];
                // Columns that belong to no group keep their own caption, which defaults to the
                // column name. Each is merged vertically across sheet rows 3 and 4 in its own
                // column. Merge columns are given as k + 1, one past dtv's zero-based index.
                if (column.ColumnName == LorrolorLanguage.Base_SubjectCode || column.ColumnName == LorrolorLanguage.Base_SubjectName || column.ColumnName == FundName || column.ColumnName == LorrolorLanguage.Base_OriginalCurrency)
                {
                    headerRow[k] = column.Caption;
                    MergePoints.Add(new MergePoint(3, k + 1, 4, k + 1));
                }
                else if (column.ColumnName == LorrolorLanguage.IsectExpenseReimburseInfo_NcDir)
                {
                    // A direction anchor gets its group title and a row-3 merge. The merge runs
                    // from the anchor's own column through as many further columns as there are
                    // exported fields with the group prefix. Example: at k = 3, with
                    // Year_Begin_Balance, Year_Begin_Quantity and Year_Begin_Ori_Balance exported,
                    // the count is 3 and the merge runs from column 4 to column 7.
                    headerRow[k] = LorrolorLanguage.Year_Begin_Balance;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + 1 + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Year_Begin"))));
                }
                else if (column.ColumnName == LorrolorLanguage.IsectExpenseReimburseInfo_QcDir)
                {
                    headerRow[k] = LorrolorLanguage.Period_Begin_Balance;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + 1 + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Period_Begin"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_CurPeriodDebitBalance)
                {
                    headerRow[k] = LorrolorLanguage.Cur_Period_Balance;
                    // Groups anchored on a debit or credit balance column have no direction
                    // column, so the end omits the extra + 1. Example: at k = 10 with three
                    // Cur_Period_Debit fields exported, the merge runs from column 11 to column
                    // 13. The span assumes the group's fields sit directly after the anchor in
                    // grid order. If the anchor column is hidden, that group gets no title and no
                    // merge.
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Cur_Period_Debit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_CurPeriodCreditBalance)
                {
                    headerRow[k] = LorrolorLanguage.Base_CurPeriodCredit;
                    // Prefix counts keep the groups apart because no key in one group begins with
                    // another group's prefix. For instance, "Acc_Debit" does not match the
                    // Acc_Year_Debit keys, and "Cur_Period_Credit" does not match the debit keys.
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Cur_Period_Credit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_AccYearDebitBalance)
                {
                    headerRow[k] = LorrolorLanguage.Acc_Year_Balance;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Acc_Year_Debit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_AccYearCreditBalance)
                {
                    headerRow[k] = LorrolorLanguage.Base_AccYearCredit;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Acc_Year_Credit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_AccDebitBalance)
                {
                    headerRow[k] = LorrolorLanguage.Base_AccBalance;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Acc_Debit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.Base_AccCreditBalance)
                {
                    headerRow[k] = LorrolorLanguage.Base_AccCredit;
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Acc_Credit"))));
                }
                else if (column.ColumnName == LorrolorLanguage.IsectExpenseReimburseInfo_QmDir)
                {
                    headerRow[k] = LorrolorLanguage.Period_End_Balance;
                    // The period-end group follows the same pattern as the other
                    // direction-anchored groups. It spans its direction column plus every exported
                    // Period_End field.
                    MergePoints.Add(new MergePoint(3, k + 1, 3, k + 1 + _ShowHeaderColumns.Count(u => u.ColumnName.StartsWith("Period_End"))));
                }
            }
            // Inserting at index 0 puts the group titles before all data rows. Header cells of
            // grouped columns other than the anchors stay null.
            dtv.Rows.InsertAt(headerRow, 0);
            // Adds two more merges in sheet row 2: one over the first two columns, and one over
            // the last two columns counted from dtv's column total. For example, with 20 exported
            // columns the second merge covers columns 19 and 20.
            MergePoints.Add(new MergePoint(2, 1, 2, 2));
            MergePoints.Add(new MergePoint(2, dtv.Columns.Count - 1, 2, dtv.Columns.Count));
            // Only sheet creation and writing sit inside the try. Errors raised while building the
            // table propagate to the caller instead.
            try
            {
                // CreateSheetDataSource receives the finished table, including the inserted header
                // row, together with the sheet name given here.
                SheetDataSource excel = this.CreateSheetDataSource("账簿筛选", dtv);
                // The locally built header styles come first, and the sheet source's own styles
                // are appended after them. The combined list then replaces excel.DataStyles, and
                // merges are combined the same way below.
                _datastyles.AddRange(excel.DataStyles);
                excel.DataStyles = _datastyles;
                MergePoints.AddRange(excel.MergePoints);
                excel.MergePoints = MergePoints;
                // Writes the sheet to FileName, which holds the ".xls" default set above when no
                // name was passed.
                Lorrolor.Office.Excel.ExcelHelper.WriterExcel(excel, FileName);
            }
            catch (Exception ex)
            {
                // Any exception from sheet creation or writing is shown through ShowException and
                // not rethrown. The caller therefore sees a normal return whether or not the file
                // was written.
                this.ShowException(ex);
            }
        }

        #endregion
    }
}
