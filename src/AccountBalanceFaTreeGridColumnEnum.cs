/*
 * Gives the account balance options for a tree grid, with column groups as pipe-separated numeric
 * positions instead of letters, plus two row options and a DisplayQuantity switch. Each value has
 * a Description caption and a DefaultValue string. The numbers line up with the lettered lists
 * when A counts as 1, so C|D|E|F becomes 3|4|5|6 and AE becomes 31.
 */
using System.ComponentModel;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// Positions overlap between groups just as the letters do; for example, 5 belongs to both
    /// QuantityColumn and YearBalanceColumn.
    /// </summary>
    public enum AccountBalanceFaTreeGridColumnEnum
    {
        /// <summary>
        /// 数量列
        /// </summary>
        [DefaultValue("5|9|12|15|18|21|24|27|31")]
        [Description("显示数量列")]
        QuantityColumn = 0,
        /// <summary>
        /// 原币列
        /// </summary>
        [DefaultValue("6|10|13|16|19|22|25|28|32")]
        [Description("显示原币列")]
        OriColumn = 1,
        /// <summary>
        /// 年初余额列
        /// </summary>
        [DefaultValue("3|4|5|6")]
        [Description("显示年初余额列")]
        YearBalanceColumn = 2,
        /// <summary>
        /// 期初余额列
        /// </summary>
        [DefaultValue("7|8|9|10")]
        [Description("显示期初余额列")]
        PeriodBeginBalanceColumn = 3,
        /// <summary>
        /// 期末余额列
        /// </summary>
        [DefaultValue("29|30|31|32")]
        [Description("显示期末余额列")]
        PeriodEndBalanceColumn = 4,
        /// <summary>
        /// 本期累计发生额列
        /// </summary>
        [DefaultValue("11|12|13|14|15|16")]
        [Description("显示本期累计发生额列")]
        AccPeriodDebiBalanceColumn = 5,
        /// <summary>
        /// 当年累计发生额列
        /// </summary>
		[DefaultValue("17|18|19|20|21|22")]
        [Description("显示当年累计发生额列")]
        AccYearDebiBalanceColumn = 6,
        /// <summary>
        /// 成立以来发生额列
        /// </summary>
		[DefaultValue("23|24|25|26|27|28")]
        [Description("显示成立以来发生额列")]
        AccBalanceColumn = 7,
        /// <summary>
        /// 余额为0的行
        /// </summary>
        [DefaultValue("BalanceZeroRow")]
        [Description("显示余额为0的行")]
        BalanceZeroRow = 8,

        /// <summary>
        /// Row option; its DefaultValue is the member name, not a list of positions.
        /// </summary>
        [DefaultValue("OpenAmountZeroRow")]
        [Description("显示发生额为0的行")]
        OpenAmountZeroRow = 9,

        /// <summary>
        /// Only this enum has the value 10. Its caption reads as showing quantities for non-detail
        /// accounts.
        /// </summary>
        [DefaultValue("DisplayQuantity")]
        [Description("非明细科目显示数量")]
        DisplayQuantity = 10,

    }
}
