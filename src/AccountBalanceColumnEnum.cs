/*
 * Lists the display options of an account balance view: eight values name groups of columns and
 * two name kinds of rows (zero balance and zero occurrence amount). Each value carries a
 * Description caption and a DefaultValue string. For column groups, that string is a
 * pipe-separated list of spreadsheet-style column letters. For row options, it is the member's own
 * name. A letter can sit in more than one group; for example, E is in both QuantityColumn and
 * YearBalanceColumn.
 */
using System.ComponentModel;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// Values run from 0 to 9 without gaps. OriColumn lists ten letters, one more than
    /// QuantityColumn, ending with AG.
    /// </summary>
    public enum AccountBalanceColumnEnum
    {
        /// <summary>
        /// 数量列
        /// </summary>
        [Description("显示数量列")]
        [DefaultValue("E|I|L|O|R|U|X|AA|AE")]
        QuantityColumn = 0,
        /// <summary>
        /// 原币列
        /// </summary>
        [DefaultValue("F|J|M|P|S|V|Y|AB|AF|AG")]
        [Description("显示原币列")]
        OriColumn = 1,
        /// <summary>
        /// 年初余额列
        /// </summary>
        [DefaultValue("C|D|E|F")]
        [Description("显示年初余额列")]
        YearBalanceColumn = 2,
        /// <summary>
        /// 期初余额列
        /// </summary>
        [DefaultValue("G|H|I|J")]
        [Description("显示期初余额列")]
        PeriodBeginBalanceColumn = 3,
        /// <summary>
        /// 期末余额列
        /// </summary>
        [DefaultValue("AC|AD|AE|AF")]
        [Description("显示期末余额列")]
        PeriodEndBalanceColumn = 4,
        /// <summary>
        /// 本期累计发生额列
        /// </summary>
        [DefaultValue("K|L|M|N|O|P")]
        [Description("显示本期累计发生额列")]
        AccPeriodDebiBalanceColumn = 5,
        /// <summary>
        /// 当年累计发生额列
        /// </summary>
        [DefaultValue("Q|R|S|T|U|V")]
        [Description("显示当年累计发生额列")]
        AccYearDebiBalanceColumn = 6,
        /// <summary>
        /// 成立以来发生额列
        /// </summary>
        [DefaultValue("W|X|Y|Z|AA|AB")]
        [Description("显示成立以来发生额列")]
        AccBalanceColumn = 7,
        /// <summary>
        /// 余额为0的行
        /// </summary>
        [DefaultValue("BalanceZeroRow")]
        [Description("显示余额为0的行")]
        BalanceZeroRow = 8,

        /// <summary>
        /// Like BalanceZeroRow, its DefaultValue repeats the member name rather than listing
        /// columns.
        /// </summary>
        [DefaultValue("OpenAmountZeroRow")]
        [Description("显示发生额为0的行")]
        OpenAmountZeroRow = 9,

    }
}
