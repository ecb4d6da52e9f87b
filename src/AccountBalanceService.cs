/*
 * Sends account-ledger queries to remote services through the inherited Execute call and turns the
 * XML answers into view models for subject-selection trees, detail grids and balance tree grids.
 * Each public method builds an anonymous parameter object and a ServiceOptionAttribute, either
 * read back from its own attribute by reflection or created inline, and hands both to Execute. The
 * XML-returning queries all parse the elements under /StaticData/dat_account_balance_detail/dat,
 * mostly by attribute position, so the server's attribute order is part of the contract. The tree
 * builders read rows in document order and hang each row under the latest row one level above,
 * returning a flat list whose items also carry Parent/Children links. The "ForCompose" variants
 * query several books at once, look up a fund name per book id and, for balances, merge per-book
 * rows into summary rows.
 */
using Lorrolor.Models;
using Lorrolor.Net;
using Lorrolor.Utils;
using HsReport.Builder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// The class declares no fields of its own; every method builds its own parameters and options,
    /// so calls do not depend on each other or on call order.
    /// </summary>
    public class AccountBalanceService : ServiceProxy
    {
        #region 基础服务
        /// <summary>
        /// The method reads this attribute back at runtime, so SID and ApiName here are the only
        /// place its endpoint is set; without the attribute, option would be null.
        /// </summary>
        [ServiceOption(SID = "alnonex.fa6.report.platform", ApiName = "buildReportFile")]
        public QueryResult<ReportViewData> BuildReportFile<T>(T queryParam)
        {
            //通过反射获取方法中ServiceOptionAttribute对象                        
            ServiceOptionAttribute option = (ServiceOptionAttribute)MethodInfo
                .GetCurrentMethod()
                .GetCustomAttributes(typeof(ServiceOptionAttribute), true)
                .FirstOrDefault();
            // The generic queryParam is passed to the inherited Execute unchanged, together with
            // the option read above; the result type is fixed to report view data.
            return Execute<T, QueryResult<ReportViewData>>(queryParam, option);
        }

        /// <summary>
        /// Same reflection pattern as BuildReportFile; only ApiName differs, and each method reads
        /// its own attribute because GetCurrentMethod resolves to the method that is running.
        /// </summary>
        [ServiceOption(SID = "alnonex.fa6.report.platform", ApiName = "getReportFile")]
        public QueryResult<ReportViewData> GetReportFile<T>(T queryParam)
        {
            //通过反射获取方法中ServiceOptionAttribute对象                        
            ServiceOptionAttribute option = (ServiceOptionAttribute)MethodInfo
                .GetCurrentMethod()
                .GetCustomAttributes(typeof(ServiceOptionAttribute), true)
                .FirstOrDefault();
            return Execute<T, QueryResult<ReportViewData>>(queryParam, option);
        }
        #endregion

        #region 台账查询

        /// <summary>
        /// 查询最大最小核算期间
        /// </summary>
        /// <param name="book_id">核算账簿ID</param>
        /// <returns></returns>
        [ServiceOption(SID = "alnonex.fa6.account.accountbalance", ApiName = "Get_MinMaxPeriod")]
        public QueryResult<AccountPeriod> Get_MinMaxPeriod(long book_id)
        {
            // The anonymous object's property name is what Execute receives, so renaming book_id
            // changes the request shape.
            object queryParam = new { book_id = book_id };
            // GetCurrentMethod resolves to Get_MinMaxPeriod here, so SID and ApiName come from the
            // attribute above the method.
            ServiceOptionAttribute option = 
                ((ServiceOptionAttribute)MethodInfo.GetCurrentMethod().GetCustomAttributes(typeof(ServiceOptionAttribute), true).FirstOrDefault());

            return Execute<object, QueryResult<AccountPeriod>>(queryParam, option);
        }

        /// <summary>
        /// Unlike the single-book version, the option is built inline from
        /// ServiceId.fa6_account_server, so there is no attribute to keep in step.
        /// </summary>
        public QueryResult<AccountPeriod> Get_MinMaxPeriodForCompose(String composeCode, String[] book_ids)
        {
            // Book ids go as one comma-joined string: ["10","11"] becomes "10,11", an empty array
            // becomes an empty string, and a null array makes String.Join throw
            // ArgumentNullException.
            object queryParam = new
            {
                book_ids = String.Join(",", book_ids),
                compose_code = composeCode
            };
            var option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "Get_MinMaxPeriodForCompose"
            };

            return Execute<object, QueryResult<AccountPeriod>>(queryParam, option);
        }


        /// <summary>
        /// Supplies the rows whose "element_code" values the two Compose element queries collect;
        /// each row arrives as a string-to-string dictionary.
        /// </summary>
        public QueryResult<Dictionary<String, String>> GetAccountbookPlancodes(String composeCode, String[] book_ids)
        {
            object queryParam = new
            {
                book_ids = String.Join(",", book_ids),
                compose_code = composeCode
            };
            // This call uses ServiceId.accountbalance, a different service id from the
            // fa6_account_server used by the other Compose queries.
            var option = new ServiceOptionAttribute()
            {
                SID = ServiceId.accountbalance,
                ApiName = "GetAccountbookPlancodes"
            };

            return Execute<object, QueryResult<Dictionary<String, String>>>(queryParam, option);
        }



        /// <summary>
        /// 查询账簿核算体系
        /// </summary>
        /// <param name="book_id">核算账簿ID</param>
        /// <returns></returns>
        [ServiceOption(SID = "alnonex.fa6.account.accountbalance", ApiName = "Get_ElementMessage")]
        public QueryResult<AccountSubject> Get_ElementMessage(long book_id)
        {
            // Same request shape as Get_MinMaxPeriod: only the book id is sent.
            object queryParam = new { book_id = book_id };
            // The option comes from the attribute above this method through reflection.
            ServiceOptionAttribute option = (ServiceOptionAttribute)MethodInfo.GetCurrentMethod().GetCustomAttributes(typeof(ServiceOptionAttribute), true).FirstOrDefault();

            return Execute<object, QueryResult<AccountSubject>>(queryParam, option);
        }

        /// <summary>
        /// Two round trips: the first fetches the books' plan codes, the second sends them back as
        /// a quoted list with the element query.
        /// </summary>
        public QueryResult<AccountSubject> Get_ElementMessageForCompose(String composeCode, String[] book_ids)
        {

            var accountsubjectResult = GetAccountbookPlancodes(composeCode, book_ids);
            // Any failure of the first call returns null instead of an empty result, so callers
            // must check for null before using the return value.
            if (accountsubjectResult == null || !accountsubjectResult.IsSuccess || accountsubjectResult.Rows == null)
            {
                return null;
            }
           // Each code is wrapped in single quotes and duplicates are dropped: rows "A", "B", "A"
           // give 'A','B' once joined below; a row without an "element_code" key makes the indexer
           // throw KeyNotFoundException.
           List<string> plancodes= accountsubjectResult.Rows.Select(x => string.Format("'{0}'", x["element_code"])).Distinct().ToList();

            var option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "Get_ElementMessageForCompose"
            };

            // All three values are sent as strings: comma-joined book ids, the compose code and
            // the comma-joined quoted plan codes.
            var param = new
            {
                book_ids = String.Join(",", book_ids),
                compose_code = composeCode,
                plancodes = String.Join(",", plancodes)
            };
            return Execute<object, QueryResult<AccountSubject>>(param, option);
        }

        /// <summary>
        /// 查询账簿核算体系
        /// </summary>
        /// <param name="book_id"></param>
        /// <param name="checkedCodes"></param>
        public List<AccountSubjectViewModel> Get_ElementMessageByXml(long book_id, String[] checkedCodes)
        {
            // Only the book id is sent; the answer comes back as XML text inside
            // ExecuteResult.data rather than as typed rows.
            object queryParam = new { book_id = book_id };

            var option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "Get_ElementMessageByXml"
            };

            // The raw ExecuteResult is passed on without its own check, because
            // GetAccountSubjectViewModels handles a null result or a negative return_code by
            // returning only the root categories.
            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);            

            return GetAccountSubjectViewModels(result, checkedCodes);
        }

        /// <summary>
        /// 查询账簿核算体系
        /// </summary>
        /// <param name="composeCode"></param>
        /// <param name="book_ids"></param>
        /// <param name="checkedCodes"></param>
        public List<AccountSubjectViewModel> Get_ElementMessageByXmlForCompose(String composeCode, String[] book_ids, String[] checkedCodes)
        {

            // Same plan-code lookup and null-on-failure rule as Get_ElementMessageForCompose.
            var accountsubjectResult = GetAccountbookPlancodes(composeCode, book_ids);
            if (accountsubjectResult == null || !accountsubjectResult.IsSuccess || accountsubjectResult.Rows == null)
            {
                return null;
            }
            // Codes are quoted and deduplicated the same way, e.g. "A","A" gives 'A'.
            List<string> plancodes = accountsubjectResult.Rows.Select(x => string.Format("'{0}'", x["element_code"])).Distinct().ToList();

            object queryParam = new
            {
                book_ids = String.Join(",", book_ids),
                compose_code = composeCode,
                plancodes = String.Join(",", plancodes)
            };

            var option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "Get_ElementMessageByXmlForCompose"
            };
           
            // The XML answer is parsed by the same helper as the single-book query, so both APIs
            // must return the same attribute layout.
            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);  

            return GetAccountSubjectViewModels(result, checkedCodes);
        }

        /// <summary>
        /// Builds a flat list of subject nodes that also forms a tree: five fixed category roots
        /// first, then every XML row in document order, each linked to its parent through Parent
        /// and Children.
        /// </summary>
        private List<AccountSubjectViewModel> GetAccountSubjectViewModels(ExecuteResult result, String[] checkedCodes)
        {
            List<AccountSubjectViewModel> viewModelList = new List<AccountSubjectViewModel>();

            // The roots use codes "1", "2", "3", "4" and "6" (there is no "5" root); they are
            // always returned, even when the query fails or returns no rows.
            AccountSubjectViewModel model1 = new AccountSubjectViewModel("1", "资产类", false, "");
            AccountSubjectViewModel model2 = new AccountSubjectViewModel("2", "负债类", false, "");
            AccountSubjectViewModel model3 = new AccountSubjectViewModel("3", "所有者权益类", false, "");
            AccountSubjectViewModel model4 = new AccountSubjectViewModel("4", "成本类", false, "");
            AccountSubjectViewModel model5 = new AccountSubjectViewModel("6", "损益类", false, "");
            viewModelList.Add(model1);
            viewModelList.Add(model2);
            viewModelList.Add(model3);
            viewModelList.Add(model4);
            viewModelList.Add(model5);

            // Each variable holds the most recent node seen at one level, so a level-N row becomes
            // a child of the latest level-(N-1) row.
            AccountSubjectViewModel viewModel1 = null;
            AccountSubjectViewModel viewModel2 = null;
            AccountSubjectViewModel viewModel3 = null;
            AccountSubjectViewModel viewModel4 = null;
            AccountSubjectViewModel viewModel5 = null;
            AccountSubjectViewModel viewModel6 = null;

            String Container_path = "/StaticData/dat_account_balance_detail/dat";

            // On a null result or a negative return_code the XML step is skipped and only the five
            // roots are returned.
            if (result != null && result.return_code >= 0)
            {

                // The "as" cast yields null when data is not a string.
                String xmlStr = result.data as String;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);

                // The response must contain this path: SelectSingleNode returns null when it is
                // missing, and the foreach below would then throw NullReferenceException.
                XmlNode Container = xmlDoc.SelectSingleNode(Container_path);

                // Every child must be an element, since the foreach casts each node to XmlElement
                // and a text or comment node would throw InvalidCastException.
                foreach (XmlElement child in Container.ChildNodes)
                {
                    // Attribute 3 holds the level, attribute 0 the subject code and attribute 1
                    // its name, all read by position, so their order in the XML matters.
                    if (child.Attributes[3].Value == "1")
                    {

                        viewModel1 = GetModel(child.Attributes, checkedCodes);

                        // Level-1 subjects are filed under a root by the first digit of their
                        // code: "1002" goes under root "1". A code starting with any other digit,
                        // such as "5", gets no parent but is still listed.
                        if (child.Attributes[0].Value.StartsWith("1"))
                        {
                            model1.Children.Add(viewModel1);
                            viewModel1.Parent = model1;
                        }
                        else if (child.Attributes[0].Value.StartsWith("2"))
                        {
                            model2.Children.Add(viewModel1);
                            viewModel1.Parent = model2;
                        }
                        else if (child.Attributes[0].Value.StartsWith("3"))
                        {
                            model3.Children.Add(viewModel1);
                            viewModel1.Parent = model3;
                        }
                        else if (child.Attributes[0].Value.StartsWith("4"))
                        {
                            model4.Children.Add(viewModel1);
                            viewModel1.Parent = model4;
                        }
                        else if (child.Attributes[0].Value.StartsWith("6"))
                        {
                            model5.Children.Add(viewModel1);
                            viewModel1.Parent = model5;
                        }


                        // Each level-1 node joins the flat list right after being linked, which
                        // keeps the list in document order.
                        viewModelList.Add(viewModel1);
                    }
                    else if (child.Attributes[3].Value == "2")
                    {
                        // A level-2 row must come after at least one level-1 row, or viewModel1 is
                        // still null here; the same rule holds for each deeper level.
                        viewModel2 = GetModel(child.Attributes, checkedCodes);
                        viewModel1.Children.Add(viewModel2);
                        viewModel2.Parent = viewModel1;
                        viewModelList.Add(viewModel2);
                    }
                    else if (child.Attributes[3].Value == "3")
                    {
                        viewModel3 = GetModel(child.Attributes, checkedCodes);
                        viewModel2.Children.Add(viewModel3);
                        viewModel3.Parent = viewModel2;
                        viewModelList.Add(viewModel3);
                    }
                    else if (child.Attributes[3].Value == "4")
                    {
                        viewModel4 = GetModel(child.Attributes, checkedCodes);
                        viewModel3.Children.Add(viewModel4);
                        viewModel4.Parent = viewModel3;
                        viewModelList.Add(viewModel4);
                    }
                    else if (child.Attributes[3].Value == "5")
                    {
                        viewModel5 = GetModel(child.Attributes, checkedCodes);
                        viewModel4.Children.Add(viewModel5);
                        viewModel5.Parent = viewModel4;
                        viewModelList.Add(viewModel5);
                    }
                    else if (child.Attributes[3].Value == "6")
                    {
                        viewModel6 = GetModel(child.Attributes, checkedCodes);
                        viewModel5.Children.Add(viewModel6);
                        viewModel6.Parent = viewModel5;
                        viewModelList.Add(viewModel6);
                    }
                    else
                    {
                        // Rows with any other level value are listed without a parent or children.
                        viewModelList.Add(GetModel(child.Attributes, checkedCodes));
                    }
                }
            }
            // The list mixes roots and descendants, so consumers that need only top-level items
            // must filter on Parent.
            return viewModelList;
        }


        /// <summary>
        /// 根据XmlAttributeCollection对象获取科目视图对象，如果科目编码存在我们需要选中科目
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="checkedCodes"></param>
        /// <returns></returns>
        private AccountSubjectViewModel GetModel(XmlAttributeCollection attributes, String[] checkedCodes)
        {
            // Contains performs an exact, case-sensitive match of the code against checkedCodes; a
            // null checkedCodes means nothing is pre-selected.
            if (checkedCodes != null && checkedCodes.Contains(attributes[0].Value))
            {
                // The display text is code, two spaces, then name: code "1001" with name "Cash"
                // gives "1001  Cash"; attribute 2 is passed through as the fourth constructor
                // argument.
                return new AccountSubjectViewModel(attributes[0].Value, String.Format("{0}  {1}", attributes[0].Value, attributes[1].Value), true, attributes[2].Value);
            }
            return new AccountSubjectViewModel(attributes[0].Value, String.Format("{0}  {1}", attributes[0].Value, attributes[1].Value), false, attributes[2].Value);
        }

        /// <summary>
        /// 账簿明细查询
        /// </summary>
        /// <param name="queryParam"></param>
        /// <returns></returns>
        public List<AccountBalanceDetailDataGridViewModel> Search_Account_Balance_Detail(object queryParam)
        {
            // The endpoint is set inline; the caller's queryParam object is forwarded as-is.
            ServiceOptionAttribute option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "dat_account_balance_detail"
            };

            List<AccountBalanceDetailDataGridViewModel> viewModelList = new List<AccountBalanceDetailDataGridViewModel>();

            // On a null result or a negative return_code an empty list is returned instead of an
            // error.
            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);
            if (result != null && result.return_code >= 0)
            {

                String xmlStr = result.data as String;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);

                // Detail rows use the same container path as the subject and balance queries.
                String Container_path = "/StaticData/dat_account_balance_detail/dat";

                XmlNode Container = xmlDoc.SelectSingleNode(Container_path);
                // One grid row per XML element, in document order; no tree is built for details.
                foreach (XmlElement child in Container.ChildNodes)
                {
                    viewModelList.Add(GetAccountBalanceDetailModel(child));
                }

            }
            return viewModelList;
        }

        /// <summary>
        /// Same as Search_Account_Balance_Detail but with the compose endpoint, plus a fund name on
        /// each row found through its book id.
        /// </summary>
        public List<AccountBalanceDetailDataGridViewModel> Search_Account_Balance_DetailForCompose(object queryParam, Lorrolor.Models.ComposeFullInfo compose, AccountBook[] accountBooks)
        {
            ServiceOptionAttribute option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "dat_account_balance_detail_compose"
            };

            List<AccountBalanceDetailDataGridViewModel> viewModelList = new List<AccountBalanceDetailDataGridViewModel>();

            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);
            if (result != null && result.return_code >= 0)
            {
                // The book-id-to-fund map is built only when the query succeeds, so a failed query
                // does no lookup work.
                Dictionary<string, FundInfo> bookIdFundInfo = AccountBalanceHelper.GetBookIdFundInfo(compose, accountBooks);

                String xmlStr = result.data as String;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);

                String Container_path = "/StaticData/dat_account_balance_detail/dat";

                XmlNode Container = xmlDoc.SelectSingleNode(Container_path);
                foreach (XmlElement child in Container.ChildNodes)
                {
                    AccountBalanceDetailDataGridViewModel model = GetAccountBalanceDetailModelForCompose(child, bookIdFundInfo);
                    viewModelList.Add(model);
                }

            }
            return viewModelList;
        }

        /// <summary>
        /// Builds the positional detail row first, then reads the book id by attribute name, so the
        /// extra book_id attribute does not shift the positions GetAccountBalanceDetailModel relies
        /// on.
        /// </summary>
        private AccountBalanceDetailDataGridViewModel GetAccountBalanceDetailModelForCompose(XmlElement ele, Dictionary<string, FundInfo> bookIdFundInfo)
        {
            AccountBalanceDetailDataGridViewModel model = GetAccountBalanceDetailModel(ele);
            // GetAttribute returns an empty string when book_id is missing, which skips the fund
            // lookup.
            model.Book_Id = ele.GetAttribute("book_id");
            if (!String.IsNullOrEmpty(model.Book_Id))
            {
                FundInfo fundInfo = null;
                // Book ids that are missing from the map, or that map to null, leave FundName as
                // the model's default.
                if (bookIdFundInfo.TryGetValue(model.Book_Id, out fundInfo))
                {
                    if (fundInfo != null)
                    model.FundName = fundInfo.fund_name;
                }
            }
            return model;
        }

        /// <summary>
        /// Reads attributes 0 to 18 by position; an element with fewer than 19 attributes makes the
        /// indexer throw.
        /// </summary>
        private AccountBalanceDetailDataGridViewModel GetAccountBalanceDetailModel(XmlElement ele)
        {
            XmlAttributeCollection attributes = ele.Attributes;
            AccountBalanceDetailDataGridViewModel model = new AccountBalanceDetailDataGridViewModel();
            decimal tmp1, tmp2, tmp3, tmp4, tmp5, tmp6, tmp7, tmp8, tmp9;
            model.Rec_Id = attributes[0].Value;
            model.Fiscal_Year = attributes[1].Value;
            model.Fiscal_Month = attributes[2].Value;
            model.Day = attributes[3].Value;
            model.Voucher_No = attributes[4].Value;
            model.Voucher_Abstract = attributes[5].Value;

            // decimal.TryParse sets the out value to 0 on failure, so empty or non-numeric amounts
            // show as 0 instead of throwing; parsing uses the current culture.
            decimal.TryParse(attributes[6].Value, out tmp1);
            model.Debit_Ori_Balance = tmp1;

            decimal.TryParse(attributes[7].Value, out tmp2);
            model.Debit_Balance = tmp2;

            decimal.TryParse(attributes[8].Value, out tmp3);
            model.Debit_Quantity = tmp3;

            // Code and name sit between the debit and credit groups in the XML, at positions 9 and
            // 10.
            model.Accountelement_Code = attributes[9].Value;
            model.Accountelement_Name = attributes[10].Value;
            decimal.TryParse(attributes[11].Value, out tmp4);
            model.Credit_Ori_Balance = tmp4;

            decimal.TryParse(attributes[12].Value, out tmp5);
            model.Credit_Balance = tmp5;

            decimal.TryParse(attributes[13].Value, out tmp6);
            model.Credit_Quantity = tmp6;

            decimal.TryParse(attributes[14].Value, out tmp7);
            model.Standard_Balance = tmp7;

            decimal.TryParse(attributes[15].Value, out tmp8);
            model.Quantity = tmp8;

            decimal.TryParse(attributes[16].Value, out tmp9);
            model.Original_Balance = tmp9;
            model.Original_Currency = attributes[17].Value;
            model.Accountelement_Dir = attributes[18].Value;
            return model;
        }

        /// <summary>
        /// 台账查询树型表格查询
        /// </summary>
        /// <param name="queryParam"></param>
        /// <returns></returns>
        public List<AccountBalanceTreeGridViewModel> Search_Account_Balance(object queryParam)
        {
            // The balance tree is built from the dat_account_subject_balance endpoint, though its
            // rows sit under the same container path as the detail query.
            ServiceOptionAttribute option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "dat_account_subject_balance"
            };

            List<AccountBalanceTreeGridViewModel> viewModelList = new List<AccountBalanceTreeGridViewModel>();

            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);
            if (result != null && result.return_code >= 0)
            {

                String xmlStr = result.data as String;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);

               String Container_path = "/StaticData/dat_account_balance_detail/dat";

                XmlNode Container = xmlDoc.SelectSingleNode(Container_path);

                // model1 to model6 hold the latest row at each level; model7 only holds the
                // current row that has no level.
                AccountBalanceTreeGridViewModel model1 = null;
                AccountBalanceTreeGridViewModel model2 = null;
                AccountBalanceTreeGridViewModel model3 = null;
                AccountBalanceTreeGridViewModel model4 = null;
                AccountBalanceTreeGridViewModel model5 = null;
                AccountBalanceTreeGridViewModel model6 = null;

                AccountBalanceTreeGridViewModel model7 = null;
                // Ensures the separating blank row is added once, before the first row that has no
                // level.
                Boolean otherFlag = true;

                foreach (XmlElement child in Container.ChildNodes)
                {

                    // Attribute 7 is the level; GetModel also parses it into Level_No.
                    if (child.Attributes[7].Value.Equals("1"))
                    {
                        // Level-1 rows are the top of the tree and are added without a parent.
                        model1 = GetModel(child);
                        viewModelList.Add(model1);
                    }
                    else if (child.Attributes[7].Value.Equals("2"))
                    {
                        model2 = GetModel(child);
                        // The rows must arrive depth-first: a level-2 row needs an earlier level-1
                        // row, otherwise model1 is null; the same rule holds for each deeper
                        // level.
                        model1.Children.Add(model2);
                        model2.Parent = model1;
                        viewModelList.Add(model2);
                    }
                    else if (child.Attributes[7].Value.Equals("3"))
                    {
                        model3 = GetModel(child);
                        model2.Children.Add(model3);
                        model3.Parent = model2;
                        viewModelList.Add(model3);
                    }
                    else if (child.Attributes[7].Value == "4")
                    {
                        model4 = GetModel(child);
                        model3.Children.Add(model4);
                        model4.Parent = model3;
                        viewModelList.Add(model4);
                    }
                    else if (child.Attributes[7].Value == "5")
                    {
                        model5 = GetModel(child);
                        model4.Children.Add(model5);
                        model5.Parent = model4;
                        viewModelList.Add(model5);
                    }
                    else if (child.Attributes[7].Value == "6")
                    {
                        model6 = GetModel(child);
                        model5.Children.Add(model6);
                        model6.Parent = model5;
                        viewModelList.Add(model6);
                    }
                    else
                    {
                        // Rows whose level is not "1" to "6" (for example "0" or empty) are listed
                        // flat after one blank row.
                        if (otherFlag)
                        {
                            //其他科目先插入一条空数据，使其从下一行开始展示
                            viewModelList.Add(new AccountBalanceTreeGridViewModel());
                            otherFlag = false;
                        }
                        // These rows get no parent and are not linked to one another.
                        model7 = GetModel(child);
                        viewModelList.Add(model7);
                    }
                }
            }
            return viewModelList;
        }
        /// <summary>
        /// 台账查询树型表格查询
        /// </summary>
        /// <param name="queryParam"></param>
        /// <returns></returns>
        public List<AccountBalanceTreeGridViewModel> Search_Account_BalanceForCompose(Dictionary<string, object> queryParam, Lorrolor.Models.ComposeFullInfo compose, AccountBook[] accountBooks)
        {
            // The container path is shared with the other XML parsers.
            String Container_path = "/StaticData/dat_account_balance_detail/dat";
            ServiceOptionAttribute option = new ServiceOptionAttribute()
            {
                SID = ServiceId.fa6_account_server,
                ApiName = "dat_account_balance_compose"
            };

            List<AccountBalanceTreeGridViewModel> _viewModelList = new List<AccountBalanceTreeGridViewModel>();

            ExecuteResult result = Execute<object, ExecuteResult>(queryParam, option);
            // An empty data string is treated like a failed query and leaves the list empty.
            if (result != null && result.return_code >= 0 &&  !"".Equals(result.data))
            {
                // The fund-name map is built once per response and shared by every row.
                Dictionary<string, FundInfo> bookIdFundInfo = AccountBalanceHelper.GetBookIdFundInfo(compose, accountBooks);

                String xmlStr = result.data as String;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);

                XmlNode Container = xmlDoc.SelectSingleNode(Container_path);

                AccountBalanceTreeGridViewModel first = null;
                AccountBalanceTreeGridViewModel second = null;
                AccountBalanceTreeGridViewModel third = null;
                AccountBalanceTreeGridViewModel four = null;
                AccountBalanceTreeGridViewModel five = null;
                AccountBalanceTreeGridViewModel six = null;

                AccountBalanceTreeGridViewModel other = null;

                List<AccountBalanceTreeGridViewModel> otherList = new List<AccountBalanceTreeGridViewModel>();

                Boolean otherFlag = true;

                // Consecutive rows with the same "type  code" key share one list; the list
                // collects one row per book for that subject.
                Dictionary<string, List<AccountBalanceTreeGridViewModel>> dicAccountBalanceTreeGridViewModel = new Dictionary<string, List<AccountBalanceTreeGridViewModel>>() ;
                string elementCode = "";
                string elementType = "";
                string lastLevelType = "";
                string tempLevelType = "";
                List<AccountBalanceTreeGridViewModel> tempList = null;
                foreach (XmlElement child in Container.ChildNodes)
                {
                    elementCode = child.GetAttribute("element_code");
                    elementType = child.GetAttribute("element_type");
                    // The key joins element_type and element_code with two spaces, e.g. type "T"
                    // and code "C" give "T  C".
                    tempLevelType = string.Format("{0}  {1}", elementType, elementCode);
                    // A new list starts only when the key changes, so rows for one subject must be
                    // adjacent; a key that reappears later makes Dictionary.Add throw
                    // ArgumentException.
                    if (!lastLevelType.Equals(tempLevelType))
                    {
                        tempList = new List<AccountBalanceTreeGridViewModel>();
                        dicAccountBalanceTreeGridViewModel.Add(tempLevelType, tempList);
                        lastLevelType = tempLevelType;
                    }
                    // Each per-book row gets its fund name before it is grouped.
                    tempList.Add(GetModelForCompose(child, bookIdFundInfo));
                }


                // The lambda assigns the captured locals first to six, so each later case sees the
                // summary node returned by an earlier one.
                dicAccountBalanceTreeGridViewModel.ForEach(accountBalance =>
                {
                    // The suffix test looks at the end of the key, which is the element_code part.
                    if (accountBalance.Key.EndsWith("资产类(1)"))
                    {
                        first = AddComposeViewModelToTree(null, accountBalance.Value, _viewModelList, compose);
                    }
                    else if (accountBalance.Key.EndsWith("负债类(2)"))
                    {
                        // Each matched group's summary is attached under the summary returned by
                        // the previous case in the chain; when that case has not matched yet, the
                        // variable is null and the summary becomes a root.
                        second = AddComposeViewModelToTree(first, accountBalance.Value, _viewModelList, compose);
                    }
                    else if (accountBalance.Key.EndsWith("所有者权益类(3)"))
                    {
                        third = AddComposeViewModelToTree(second, accountBalance.Value, _viewModelList, compose);
                    }
                    else if (accountBalance.Key.EndsWith("成本类(4)"))
                    {
                        four = AddComposeViewModelToTree(third, accountBalance.Value, _viewModelList, compose);
                    }
                    else if (accountBalance.Key.EndsWith("损益类(5)"))
                    {
                        five = AddComposeViewModelToTree(four, accountBalance.Value, _viewModelList, compose);
                    }
                    else if (accountBalance.Key.EndsWith("表外科目类(6)"))
                    {
                        six = AddComposeViewModelToTree(five, accountBalance.Value, _viewModelList, compose);
                    }
                    else
                    {
                        // Groups that match none of the suffixes are collected for the flat
                        // section at the end.
                        otherList.AddRange(accountBalance.Value);
                    }
                });

                // The blank separator row is added only when at least one unmatched row exists.
                if (otherList.Count > 0)
                {
                    if (otherFlag)
                    {
                        //其他科目先插入一条空数据，使其从下一行开始展示
                        _viewModelList.Add(new AccountBalanceTreeGridViewModel());
                        otherFlag = false;
                    }
                    // Unmatched rows are ordered by Rec_Id as text, then merged into one summary
                    // row per Rec_Id; only the summary is added, not the per-book rows.
                    otherList.OrderBy(x => x.Rec_Id).GroupBy(x => x.Rec_Id).ForEach(a =>
                    {
                        other = GetComposeViewModel(a.ToList(), compose);
                        _viewModelList.Add(other);
                    });
                }
            }
            return _viewModelList;
        }

        /// <summary>
        /// Adds a summary row followed by its per-book rows to totalList, links them as children,
        /// and returns the summary so the caller can chain the next group under it.
        /// </summary>
        private AccountBalanceTreeGridViewModel AddComposeViewModelToTree(AccountBalanceTreeGridViewModel parentViewModel, List<AccountBalanceTreeGridViewModel> lastList, List<AccountBalanceTreeGridViewModel> totalList, Lorrolor.Models.ComposeFullInfo composeInfo)
        {
            // A null or empty group adds nothing and returns null, so the next group in the chain
            // is then added as a root.
            if (lastList != null && lastList.Count > 0)
            {
                // The summary must be built before the loop below, because GetComposeViewModel
                // clears each row's account name.
                AccountBalanceTreeGridViewModel tempViewModel = GetComposeViewModel(lastList, composeInfo);
                if (parentViewModel != null)
                {
                    parentViewModel.Children.Add(tempViewModel);
                    tempViewModel.Parent = parentViewModel;
                }
                // The summary is added before its rows, so each group appears in the flat list as
                // summary, then children.
                totalList.Add(tempViewModel);
                lastList.ForEach(a =>
                {
                    tempViewModel.Children.Add(a);
                    a.Parent = tempViewModel;
                    totalList.Add(a);
                });
                // Clearing empties the list object stored in the caller's dictionary, so that
                // dictionary entry is empty after this call.
                lastList.Clear();
                return tempViewModel;
            }
            return null;
        }

        /// <summary>
        /// Merges several per-book rows for one subject into a summary row; fundList must hold at
        /// least one row, otherwise firstModel is null and the next line throws.
        /// </summary>
        private AccountBalanceTreeGridViewModel GetComposeViewModel(List<AccountBalanceTreeGridViewModel> fundList, Lorrolor.Models.ComposeFullInfo composeInfo)
        {
            AccountBalanceTreeGridViewModel model = new AccountBalanceTreeGridViewModel();
            // Code, name, directions, currency and level are copied from the first row, so all
            // rows in the group are expected to agree on them.
            var firstModel = fundList.FirstOrDefault();
            model.Accountelement_Code = firstModel.Accountelement_Code;
            model.Accountelement_Name = firstModel.Accountelement_Name;
            model.Nc_Accountelement_Dir = firstModel.Nc_Accountelement_Dir;
            model.Qc_Accountelement_Dir = firstModel.Qc_Accountelement_Dir;
            model.Qm_Accountelement_Dir = firstModel.Qm_Accountelement_Dir;
            model.Original_Currency = firstModel.Original_Currency;
            model.Level_No = firstModel.Level_No;
            // The summary shows the compose name where the per-book rows show their fund names.
            model.FundName = composeInfo.compose_name;

            fundList.ForEach(x =>
            {
                // The per-book rows lose their account name so that, under the summary, they show
                // only the fund.
                x.Accountelement_Name = "";
                // Each amount and quantity is added through Sum, which keeps a total null until a
                // non-null value arrives.
                model.Year_Begin_Balance = Sum(model.Year_Begin_Balance, x.Year_Begin_Balance);
                model.Year_Begin_Quantity = Sum(model.Year_Begin_Quantity, x.Year_Begin_Quantity);
                model.Year_Begin_Ori_Balance = Sum(model.Year_Begin_Ori_Balance, x.Year_Begin_Ori_Balance);
                model.Period_Begin_Balance = Sum(model.Period_Begin_Balance, x.Period_Begin_Balance);
                model.Period_Begin_Quantity = Sum(model.Period_Begin_Quantity, x.Period_Begin_Quantity);
                model.Period_Begin_Ori_Balance = Sum(model.Period_Begin_Ori_Balance, x.Period_Begin_Ori_Balance);
                model.Cur_Period_Debit_Balance = Sum(model.Cur_Period_Debit_Balance, x.Cur_Period_Debit_Balance);
                model.Cur_Period_Debit_Quantity = Sum(model.Cur_Period_Debit_Quantity, x.Cur_Period_Debit_Quantity);
                model.Cur_Period_Debit_Ori_Balance = Sum(model.Cur_Period_Debit_Ori_Balance, x.Cur_Period_Debit_Ori_Balance);
                model.Cur_Period_Credit_Balance = Sum(model.Cur_Period_Credit_Balance, x.Cur_Period_Credit_Balance);
                model.Cur_Period_Credit_Quantity = Sum(model.Cur_Period_Credit_Quantity, x.Cur_Period_Credit_Quantity);
                model.Cur_Period_Credit_Ori_Balance = Sum(model.Cur_Period_Credit_Ori_Balance, x.Cur_Period_Credit_Ori_Balance);
                model.Acc_Year_Debit_Balance = Sum(model.Acc_Year_Debit_Balance, x.Acc_Year_Debit_Balance);
                model.Acc_Year_Debit_Quantity = Sum(model.Acc_Year_Debit_Quantity, x.Acc_Year_Debit_Quantity);
                model.Acc_Year_Debit_Ori_Balance = Sum(model.Acc_Year_Debit_Ori_Balance, x.Acc_Year_Debit_Ori_Balance);
                model.Acc_Year_Credit_Balance = Sum(model.Acc_Year_Credit_Balance, x.Acc_Year_Credit_Balance);
                model.Acc_Year_Credit_Quantity = Sum(model.Acc_Year_Credit_Quantity, x.Acc_Year_Credit_Quantity);
                model.Acc_Year_Credit_Ori_Balance = Sum(model.Acc_Year_Credit_Ori_Balance, x.Acc_Year_Credit_Ori_Balance);
                model.Acc_Debit_Balance = Sum(model.Acc_Debit_Balance, x.Acc_Debit_Balance);
                model.Acc_Debit_Quantity = Sum(model.Acc_Debit_Quantity, x.Acc_Debit_Quantity);
                model.Acc_Debit_Ori_Balance = Sum(model.Acc_Debit_Ori_Balance, x.Acc_Debit_Ori_Balance);
                model.Acc_Credit_Balance = Sum(model.Acc_Credit_Balance, x.Acc_Credit_Balance);
                model.Acc_Credit_Quantity = Sum(model.Acc_Credit_Quantity, x.Acc_Credit_Quantity);
                model.Acc_Credit_Ori_Balance = Sum(model.Acc_Credit_Ori_Balance, x.Acc_Credit_Ori_Balance);
                model.Period_End_Balance = Sum(model.Period_End_Balance, x.Period_End_Balance);
                model.Period_End_Quantity = Sum(model.Period_End_Quantity, x.Period_End_Quantity);
                model.Period_End_Ori_Balance = Sum(model.Period_End_Ori_Balance, x.Period_End_Ori_Balance);
            });

            return model;
        }

        /// <summary>
        /// Null-aware addition that treats a missing value as 0 but keeps the result null when both
        /// inputs are null.
        /// </summary>
        private decimal? Sum(decimal? left, decimal? right)
        {
            decimal leftValue = !left.HasValue ? 0 : left.Value;
            decimal rightValue = !right.HasValue ? 0 : right.Value;
            var result = leftValue + rightValue;
            // Only when left is null and the sum is 0 is right returned as-is: Sum(null, null) is
            // null, Sum(null, 0) is 0, Sum(null, 5) is 5 and Sum(3, -3) is 0.
            if (result == 0 && !left.HasValue)
            {
                return right;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Wraps the positional parse with two attributes read by name, book_id and rec_id, which
        /// the Compose grouping and fund lookup need.
        /// </summary>
        private AccountBalanceTreeGridViewModel GetModelForCompose(XmlElement ele, Dictionary<string, FundInfo> bookIdFundInfo)
        {
            AccountBalanceTreeGridViewModel model = GetModel(ele);
            model.Book_Id = ele.GetAttribute("book_id");
            // Rec_Id is the grouping key for unmatched rows in Search_Account_BalanceForCompose; a
            // missing attribute gives an empty string.
            model.Rec_Id = ele.GetAttribute("rec_id");
            if (!String.IsNullOrEmpty(model.Book_Id))
            {
                // Missing, unknown or null-valued book ids leave FundName at the model's default.
                FundInfo fundInfo = null;
                if (bookIdFundInfo.TryGetValue(model.Book_Id, out fundInfo))
                {
                    if(fundInfo != null)
                    model.FundName = fundInfo.fund_name;
                }
            }
            return model;
        }

        /// <summary>
        /// 将XmlElement对象转换为视图对象
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        private AccountBalanceTreeGridViewModel GetModel(XmlElement ele)
        {
            // Reads attributes 1, 2 and 4 to 35 by position; attributes 0 and 3 are not read, and
            // an element with fewer than 36 attributes makes the indexer throw.
            XmlAttributeCollection attributes = ele.Attributes;
            AccountBalanceTreeGridViewModel model = new AccountBalanceTreeGridViewModel();
            int tmp10;
            decimal tmp11, tmp12, tmp13, tmp14, tmp15, tmp16, tmp17, tmp18, tmp19, tmp20, tmp21, tmp22, tmp23, tmp24,
                tmp25, tmp26, tmp27, tmp28, tmp29, tmp30, tmp31, tmp32, tmp33, tmp34, tmp35, tmp36, tmp37;
            model.Accountelement_Code = attributes[1].Value;

            model.Accountelement_Name = attributes[2].Value;

            model.Nc_Accountelement_Dir = attributes[4].Value;
            model.Qc_Accountelement_Dir = attributes[5].Value;
            model.Qm_Accountelement_Dir = attributes[6].Value;

            // A non-numeric level parses to 0, which the tree builders then treat as a row with no
            // level.
            Int32.TryParse(attributes[7].Value, out tmp10);
            model.Level_No = tmp10;

            // Every decimal field is set through TryParse, so a bad value becomes 0 and these rows
            // are never null, which Sum relies on when merging.
            decimal.TryParse(attributes[8].Value, out tmp11);
            model.Year_Begin_Balance = tmp11;

            decimal.TryParse(attributes[9].Value, out tmp12);
            model.Year_Begin_Quantity = tmp12;

            decimal.TryParse(attributes[10].Value, out tmp13);
            model.Year_Begin_Ori_Balance = tmp13;

            decimal.TryParse(attributes[11].Value, out tmp14);
            model.Period_Begin_Balance = tmp14;

            decimal.TryParse(attributes[12].Value, out tmp15);
            model.Period_Begin_Quantity = tmp15;

            decimal.TryParse(attributes[13].Value, out tmp16);
            model.Period_Begin_Ori_Balance = tmp16;

            decimal.TryParse(attributes[14].Value, out tmp17);
            model.Cur_Period_Debit_Balance = tmp17;

            decimal.TryParse(attributes[15].Value, out tmp18);
            model.Cur_Period_Debit_Quantity = tmp18;
            decimal.TryParse(attributes[16].Value, out tmp19);
            model.Cur_Period_Debit_Ori_Balance = tmp19;

            decimal.TryParse(attributes[17].Value, out tmp20);
            model.Cur_Period_Credit_Balance = tmp20;
            decimal.TryParse(attributes[18].Value, out tmp21);
            model.Cur_Period_Credit_Quantity = tmp21;
            decimal.TryParse(attributes[19].Value, out tmp22);
            model.Cur_Period_Credit_Ori_Balance = tmp22;


            decimal.TryParse(attributes[20].Value, out tmp23);
            model.Acc_Year_Debit_Balance = tmp23;
            decimal.TryParse(attributes[21].Value, out tmp24);
            model.Acc_Year_Debit_Quantity = tmp24;
            decimal.TryParse(attributes[22].Value, out tmp25);
            model.Acc_Year_Debit_Ori_Balance = tmp25;


            decimal.TryParse(attributes[23].Value, out tmp26);
            model.Acc_Year_Credit_Balance = tmp26;
            decimal.TryParse(attributes[24].Value, out tmp27);
            model.Acc_Year_Credit_Quantity = tmp27;
            decimal.TryParse(attributes[25].Value, out tmp28);
            model.Acc_Year_Credit_Ori_Balance = tmp28;


            decimal.TryParse(attributes[26].Value, out tmp29);
            model.Acc_Debit_Balance = tmp29;
            decimal.TryParse(attributes[27].Value, out tmp30);
            model.Acc_Debit_Quantity = tmp30;
            decimal.TryParse(attributes[28].Value, out tmp31);
            model.Acc_Debit_Ori_Balance = tmp31;

            decimal.TryParse(attributes[29].Value, out tmp32);
            model.Acc_Credit_Balance = tmp32;
            decimal.TryParse(attributes[30].Value, out tmp33);
            model.Acc_Credit_Quantity = tmp33;
            decimal.TryParse(attributes[31].Value, out tmp34);
            model.Acc_Credit_Ori_Balance = tmp34;


            decimal.TryParse(attributes[32].Value, out tmp35);
            model.Period_End_Balance = tmp35;
            decimal.TryParse(attributes[33].Value, out tmp36);
            model.Period_End_Quantity = tmp36;
            decimal.TryParse(attributes[34].Value, out tmp37);
            model.Period_End_Ori_Balance = tmp37;

            // The currency code is copied as raw text from the last attribute read.
            model.Original_Currency = attributes[35].Value;

            return model;
        }
#endregion
    }
}
