/*
 * Holds the account balance module's fixed text: four account-level captions, each paired with its
 * level number as a string, the keys of its tree grid columns and zero-balance rows, its prompts,
 * title and two date-range formats, plus report column letters and the query parameter carrier.
 */
namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 科目余额表的界面文字
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// Each caption is followed by its level as a string, from "1" for first-level up to "4"
        /// for fourth-level.
        /// </summary>
        public const string AccountBalanceFaAccountLevelFirstLevel = "一级科目";
        public const string AccountBalanceFaAccountLevelFirstLevelValue = "1";
        public const string AccountBalanceFaAccountLevelSecondLevel = "二级科目";
        public const string AccountBalanceFaAccountLevelSecondLevelValue = "2";
        public const string AccountBalanceFaAccountLevelThirdLevel = "三级科目";
        public const string AccountBalanceFaAccountLevelThirdLevelValue = "3";
        public const string AccountBalanceFaAccountLevelFourthLevel = "四级科目";
        public const string AccountBalanceFaAccountLevelFourthLevelValue = "4";

        /// <summary>显示列的保存键，与 CommonKeyWords.FA_ACCOUNTBALANCE_QUERY_COLUMNS 相同</summary>
        public const string AccountBalanceFaTreeGridColumnConfig_key = CommonKeyWords.FA_ACCOUNTBALANCE_QUERY_COLUMNS;
        /// <summary>
        /// The values differ from the member names: EndingBalanceColumn holds
        /// "PeriodEndBalanceColumn" and OpenAmountColumn holds "PeriodBeginBalanceColumn", the same
        /// text as StringTable entries 3268 and 3216.
        /// </summary>
        public const string AccountBalanceFaTreeGridColumn_EndingBalanceColumn = "PeriodEndBalanceColumn";
        public const string AccountBalanceFaTreeGridColumn_OpenAmountColumn = "PeriodBeginBalanceColumn";
        public const string AccountBalanceFaTreeGridColumn_BalanceZeroRow = "BalanceZeroRow";
        public const string AccountBalanceFaTreeGridColumn_OpenAmountZeroRow = "OpenAmountZeroRow";

        public const string AccountBalanceFaBooksNotEmpty = "请先选择核算账簿！";
        public const string AccountBalanceFaPleaseChooseComposeBook = "请先选择组合方案及其关联的核算账簿！";
        public const string AccountBalanceMonthAccountSummary = "科目余额表";
        public const string AccountBalanceFaRangeDateN = "{0}";
        /// <summary>
        /// The ranged form: formatting it with "A" and "B" gives "A至B", while the form above shows
        /// its single argument unchanged.
        /// </summary>
        public const string AccountBalanceFaRangeDateS = "{0}至{1}";
    }

    /// <summary>
    /// 报表列字母
    /// </summary>
    internal static class AccountbalanceReportLanguage
    {
        /// <summary>
        /// Read as ReportHelper.ToColumn reads letters, "AH" is 0-based column 33 (1×26+8−1), and
        /// "T", "U" and "V" are 19, 20 and 21.
        /// </summary>
        public const string RES_13614 = "AH";
        public const string RES_13694 = "T";
        public const string RES_13704 = "U";
        public const string RES_13714 = "V";
    }

    /// <summary>
    /// 科目余额查询参数
    /// </summary>
    internal class AccountBalanceQueryParam
    {
        public long book_id { get; set; }

        public string begin_date { get; set; }

        public string end_date { get; set; }

        public string element_code { get; set; }
    }
}
