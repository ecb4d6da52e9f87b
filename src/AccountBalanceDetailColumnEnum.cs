/*
 * Names the quantity and original-currency column groups of a detail balance view, each with a
 * caption and a pipe-separated list of column letters.
 */
using System.ComponentModel;

namespace Lorrolor.Components.AccountBalance
{
    public enum AccountBalanceDetailColumnEnum
    {
         /// <summary>
        /// 数量列
        /// </summary>
        [DefaultValue("J|M|Q")]
        [Description("数量")]
        QuantityColumn = 0,
        /// <summary>
        /// 原币列
        /// </summary>
        [DefaultValue("K|N|R")]
        [Description("原币金额")]
        OriColumn = 1,
    }
}
