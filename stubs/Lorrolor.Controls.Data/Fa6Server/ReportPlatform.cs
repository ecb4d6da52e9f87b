// Stand-in for the report platform (SID alnonex.fa6.report.platform): it builds no report files, and its data service dat_account_subject_balance answers the FA6 stand-in's balance rows.
using HsReport.Builder;
using Lorrolor.Models;

namespace Lorrolor.Fa6Server
{
    internal static class ReportPlatform
    {
        public const string Sid = "alnonex.fa6.report.platform";

        /// <summary>The platform's answer, or null for an ApiName it does not know.</summary>
        public static object Answer(string apiName, Query query)
        {
            switch (apiName)
            {
                case "buildReportFile":
                case "getReportFile":
                    return new QueryResult<ReportViewData> { IsSuccess = true };
                case "dat_account_subject_balance":
                    return BalanceAnswers.ReportTable(query);
                default:
                    return null;
            }
        }
    }
}
