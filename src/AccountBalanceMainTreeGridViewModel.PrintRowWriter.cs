/*
 * Lays out account balance tree nodes as cells for printing. The caller fills a PrintRowWriter
 * with flags, output lists and a starting row, then calls AddRow once for each node. Each node
 * that is kept becomes one row of bordered PrintDataGrid cells plus a PrintRowDefination of height
 * 70. The isHave flags switch optional column groups on, and each group appends its cells in a
 * fixed order while columnIndex counts up, so every row from one writer has the same column
 * layout. The row counter is shared across calls and moves on only when a node is written.
 * AccountCodeFilter separately tests a node for an exact code match.
 */
using System.Collections.Generic;
using Lorrolor.Controls.Data;
using Lorrolor.Print;
using Lorrolor.Print.Core;

namespace Lorrolor.Components.AccountBalance
{

    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {

        private sealed partial class PrintRowWriter
        {
            /// <summary>
            /// When true, nodes without children are skipped and a fund-name column is inserted
            /// after the name, which shifts every later column right by one.
            /// </summary>
            public bool iscompose;
            /// <summary>
            /// Supplies ParentIdLists for exclusion and GetNumberZeroString for quantity cells, so
            /// it must be set before AddRow is called.
            /// </summary>
            public AccountBalanceMainTreeGridViewModel owner;
            /// <summary>
            /// Deepest Level_No that is printed; nodes with a larger Level_No are dropped.
            /// </summary>
            public int level;
            /// <summary>
            /// Reset to 0 at the start of each AddRow and post-incremented for each cell, so after
            /// a call it equals the number of cells in that row.
            /// </summary>
            public int columnIndex;
            /// <summary>
            /// Output cell list shared with the caller; AddRow only appends to it and never clears
            /// it, so it must already exist.
            /// </summary>
            public List<PrintDataGrid> datas;
            /// <summary>
            /// Index of the next row to write. The caller sets the first data row, and AddRow
            /// advances it by one for each node it keeps, so skipped nodes leave no empty row.
            /// </summary>
            public int row;
            /// <summary>
            /// Receives one height entry per written row and stays in step with the row counter.
            /// </summary>
            public List<PrintRowDefination> rowDefination;
            /// <summary>
            /// Held as object and cast to CustomPrint only in ShowPreview.
            /// </summary>
            public object print;
            /// <summary>
            /// Column group switches. Quantity and Ori are not groups of their own: inside every
            /// enabled amount group they add a quantity cell and an original-amount cell.
            /// </summary>
            public bool isHaveQuantityColumn, isHaveOriColumn, isHaveYearBalanceColumn, isHavePeriodBeginBalanceColumn, isHavePeriodEndBalanceColumn,
                isHaveAccPeriodDebiBalanceColumn, isHaveAccYearDebiBalanceColumn, isHaveAccBalanceColumn;

            /// <summary>
            /// Writes one node as one print row if it passes three filters, then advances row.
            /// Example: with iscompose false and every flag true, the row has 33 cells in columns 0
            /// to 32. These are code and name, four cells each for year begin and period begin,
            /// three each for the six debit and credit groups, four for period end, and currency
            /// last at column 32. With every flag false, the row holds only code, name and currency
            /// in columns 0 to 2.
            /// </summary>
            public void AddRow(AccountBalanceTreeGridViewModel p)
            {
                // In compose mode only nodes with children are printed; a leaf returns here
                // without touching row or datas.
                if (iscompose && p.Children.Count == 0)
                    return;
                // Codes listed in owner.ParentIdLists are left out whatever their level.
                if (owner.ParentIdLists.Contains(p.Accountelement_Code))
                    return;
                // Depth cut-off: with level 2, a node with Level_No 3 returns here and writes
                // nothing, while a node at 2 is kept.
                if (p.Level_No > level)
                    return;
                // Restarts at the first column so every row is laid out from column 0.
                columnIndex = 0;
                // Every cell gets a 1-unit border on all four sides. Text cells are left aligned,
                // direction cells centered, and amounts and quantities right aligned.
                datas.Add(new PrintDataGrid
                {
                    Row = row,
                    Column = columnIndex++,
                    Content = p.Accountelement_Code,
                    BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                    Horizontal = THorizontalAlign.left
                });
                datas.Add(new PrintDataGrid
                {
                    Row = row,
                    Column = columnIndex++,
                    Content = p.Accountelement_Name,
                    BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                    Horizontal = THorizontalAlign.left
                });
                // The fund name column exists only in compose mode, directly after the name.
                if (iscompose)
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.FundName,
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.left
                    });
                // Year begin group: direction, amount, then the optional quantity and original
                // amount, in that order.
                if (isHaveYearBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Nc_Accountelement_Dir,
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.center
                    });
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Year_Begin_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    // Quantities are formatted through owner.GetNumberZeroString, while amounts
                    // use plain ToString.
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Year_Begin_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Year_Begin_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }
                // Period begin group, with the same four-cell shape as the year begin group.
                if (isHavePeriodBeginBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Qc_Accountelement_Dir,
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.center
                    });
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Period_Begin_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Period_Begin_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Period_Begin_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // The current period debit group has no direction cell: amount, then the optional
                // quantity and original amount.
                if (isHaveAccPeriodDebiBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Cur_Period_Debit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Cur_Period_Debit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Cur_Period_Debit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // The credit block is gated by the same flag as the debit block above, so the pair
                // is written together or not at all.
                if (isHaveAccPeriodDebiBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Cur_Period_Credit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Cur_Period_Credit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Cur_Period_Credit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // Year-to-date debit group, shaped like the period debit group.
                if (isHaveAccYearDebiBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Acc_Year_Debit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Acc_Year_Debit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Acc_Year_Debit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // Shares its flag with the year debit block, in the same way as the period credit
                // block.
                if (isHaveAccYearDebiBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Acc_Year_Credit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Acc_Year_Credit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Acc_Year_Credit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // The cumulative debit and credit groups are placed before the period end group in
                // the column order.
                if (isHaveAccBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Acc_Debit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Acc_Debit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Acc_Debit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }
                // Credit half of the cumulative pair, gated by the same flag as the debit half.
                if (isHaveAccBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Acc_Credit_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Acc_Credit_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Acc_Credit_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // The period end group closes the amount columns with the same four-cell shape as
                // the begin groups: direction, amount, quantity, original amount.
                if (isHavePeriodEndBalanceColumn)
                {
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Qm_Accountelement_Dir.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.center
                    });
                    datas.Add(new PrintDataGrid
                    {
                        Row = row,
                        Column = columnIndex++,
                        Content = p.Period_End_Balance.ToString(),
                        BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                        Horizontal = THorizontalAlign.right
                    });
                    if (isHaveQuantityColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = owner.GetNumberZeroString(p.Period_End_Quantity),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                    if (isHaveOriColumn)
                        datas.Add(new PrintDataGrid
                        {
                            Row = row,
                            Column = columnIndex++,
                            Content = p.Period_End_Ori_Balance.ToString(),
                            BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                            Horizontal = THorizontalAlign.right
                        });
                }

                // Currency is always the last cell and is written even when no optional group is
                // enabled.
                datas.Add(new PrintDataGrid
                {
                    Row = row,
                    Column = columnIndex++,
                    Content = p.Original_Currency,
                    BorderThickness = new PrintBorderThickness(1, 1, 1, 1),
                    Horizontal = THorizontalAlign.center
                });
                // Post-increment: the definition records the row just filled, at height 70, and
                // row then points to the next free row for the following AddRow call.
                rowDefination.Add(new PrintRowDefination(row++, 70));
            }

            /// <summary>
            /// Expects print to hold a CustomPrint; the cast throws InvalidCastException otherwise.
            /// </summary>
            public void ShowPreview()
            {
                ((CustomPrint)print).Preview(0);
            }
        }

        /// <summary>
        /// Predicate object holding one account code to look for among tree nodes.
        /// </summary>
        private sealed class AccountCodeFilter
        {
            /// <summary>
            /// Code to look for; it must be set before Matches is used.
            /// </summary>
            public string accountCodePos;

            /// <summary>
            /// True only when the node's code equals accountCodePos exactly, so a code that merely
            /// starts with accountCodePos does not match.
            /// </summary>
            public bool Matches(AccountBalanceTreeGridViewModel p)
            {
                // Equals is called on the node's code, so a node whose code is null throws
                // NullReferenceException here rather than returning false.
                return p.Accountelement_Code.Equals(accountCodePos);
            }
        }

    }
}
