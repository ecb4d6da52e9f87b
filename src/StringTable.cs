/*
 * Maps integer ids to the account balance module's strings through one static dictionary that is
 * filled when the type loads.
 */
using System.Collections.Generic;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 科目余额表的字符串表：键为字符串在表中的偏移
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Ids are sparse, and 2758, 2790, 3216 and 3268 hold the same text as Resource's row and
        /// column keys.
        /// </summary>
        private static readonly Dictionary<int, string> table = new Dictionary<int, string>
        {
            { 226, "," },
            { 1506, "book_ids" },
            { 2406, "compose_code" },
            { 2704, "QuantityColumn" },
            { 2736, "OriColumn" },
            { 2758, "BalanceZeroRow" },
            { 2790, "OpenAmountZeroRow" },
            { 3178, "YearBalanceColumn" },
            { 3216, "PeriodBeginBalanceColumn" },
            { 3268, "PeriodEndBalanceColumn" },
            { 3316, "AccPeriodDebiBalanceColumn" },
            { 3372, "AccYearDebiBalanceColumn" },
            { 3424, "AccBalanceColumn" },
            { 3906, "book_id" },
            { 4984, "科目余额表组合查询失败" },
            { 5018, "组合查询失败：{0}" },
        };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id that is not in the table.
        /// </summary>
        public static string Get(int id)
        {
            return table[id];
        }
    }
}
