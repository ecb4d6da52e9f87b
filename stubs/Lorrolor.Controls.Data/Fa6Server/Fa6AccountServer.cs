// Stand-in for the FA6 account server: the in-process entry that ServiceProxy.Execute calls, answering each ApiName from the ledger.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;
using Lorrolor.Models;
using Lorrolor.Utils;

namespace Lorrolor.Fa6Server
{
    public static class Fa6AccountServer
    {
        /// <summary>
        /// Answers one call. The answer's type is the one the caller casts to; expectedType (the caller's TResult) only shapes
        /// the failed answer.
        /// </summary>
        public static object Execute(string sid, string apiName, IDictionary<string, object> parameters, Type expectedType = null)
        {
            var query = new Query(parameters);
            object answer = sid == ReportPlatform.Sid
                ? ReportPlatform.Answer(apiName, query)
                : Answer(apiName, query);
            return answer ?? Answers.FailedAs(expectedType, string.Format("{0} does not answer {1}.", sid, apiName));
        }

        /// <summary>The account server's answer, or null for an ApiName it does not know.</summary>
        private static object Answer(string apiName, Query query)
        {
            switch (apiName)
            {
                case "Get_MinMaxPeriod": return BookAnswers.MinMaxPeriod(query);
                case "Get_MinMaxPeriodForCompose": return BookAnswers.MinMaxPeriodForCompose(query);
                case "GetAccountbookPlancodes": return BookAnswers.PlanCodes(query);
                case "Get_ElementMessage": return BookAnswers.Subjects(query);
                case "Get_ElementMessageByXml": return BookAnswers.SubjectXml(query);
                case "Get_ElementMessageForCompose": return BookAnswers.SubjectsForCompose(query);
                case "Get_ElementMessageByXmlForCompose": return BookAnswers.SubjectXmlForCompose(query);
                case "dat_account_subject_balance": return BalanceAnswers.SubjectBalance(query);
                case "dat_account_balance_compose": return BalanceAnswers.ComposeBalance(query);
                case "dat_account_balance_detail": return DetailAnswers.Detail(query, false);
                case "dat_account_balance_detail_compose": return DetailAnswers.Detail(query, true);
                default: return null;
            }
        }
    }

    /// <summary>The call's parameters, read as text.</summary>
    internal sealed class Query
    {
        private readonly IDictionary<string, object> values;

        public Query(IDictionary<string, object> values)
        {
            this.values = values ?? new Dictionary<string, object>();
        }

        public string Text(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
        }

        /// <summary>A comma list, each item without blanks and quotes ('a','b' gives a and b).</summary>
        public string[] List(string name)
        {
            return Ledger.SplitList(Text(name));
        }
    }

    /// <summary>The shapes of the answers.</summary>
    internal static class Answers
    {
        public const string Container = "dat_account_balance_detail";

        /// <summary>&lt;StaticData&gt;&lt;dat_account_balance_detail&gt;&lt;dat&gt;rows…, the XML of a successful ExecuteResult.</summary>
        public static ExecuteResult StaticData(IEnumerable<XElement> rows)
        {
            return Xml(new XElement("StaticData", new XElement(Container, new XElement("dat", rows))));
        }

        /// <summary>A successful ExecuteResult whose data is the XML text.</summary>
        public static ExecuteResult Xml(XElement root)
        {
            return new ExecuteResult { return_code = 0, data = root.ToString(SaveOptions.DisableFormatting) };
        }

        public static ExecuteResult Failed(string message)
        {
            return new ExecuteResult { return_code = -1, data = message };
        }

        public static QueryResult<T> Rows<T>(IEnumerable<T> rows)
        {
            return new QueryResult<T> { IsSuccess = true, Rows = new ObservableCollection<T>(rows) };
        }

        /// <summary>A failed answer of the type the caller expects: a QueryResult without success, else an ExecuteResult with the message.</summary>
        public static object FailedAs(Type expectedType, string message)
        {
            bool isQueryResult = expectedType != null && expectedType.IsGenericType && expectedType.GetGenericTypeDefinition() == typeof(QueryResult<>);
            return isQueryResult ? Activator.CreateInstance(expectedType) : Failed(message);
        }
    }
}
