// Stand-in for the Lorrolor platform: the common key words (query and dialog keys) the module shares with the platform.
namespace Lorrolor
{
    public static class CommonKeyWords
    {
        public const string FA_SEARCCODITON_COMBOBOX_ENDDATE = "end_date";

        public const string FA_SEARCCODITON_TEXTBOX_ACCOUNT = "account_code";

        public const string FA_SEARCCODITON_TEXT_ACCOUNTCODE = "InAccountelementCode";

        public const string FA_SEARCCODITON_TEXT_ACCOUNTNAME = "InAccountelementName";

        public const string FA_SEARCCODITON_TEXT_DATERENGE = "InEndDate";

        public const string FA_SEARCCODITON_TEXT_ACCOUNTTEXT = "InAccountText";

        public const string FA_QUERY_CONDITION_ISCOMPOSE = "InIsLastCode";

        public const string FA_SEARCCODITON_PORTFOLIO = "InBookId";

        public const string DIALOG_KEY = "DIALOG_{0}";

        public const string APPLICATION_CONSTANTS_COMMA = ",";

        public const string FA_ACCOUNTBALANCE_QUERY_COLUMNS = "FA_ACCOUNTBALANCE_QUERY_COLUMNS";
    }
}
