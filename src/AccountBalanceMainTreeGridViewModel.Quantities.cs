/*
 * Static helpers for the account balance tree grid. One rolls up quantity columns from a node's
 * direct children into the node itself. The others test whether a selection item's Data, as text,
 * matches given codes.
 */
using System;
using System.Linq;
using Lorrolor.Controls.Data;
using Lorrolor.Utils;

namespace Lorrolor.Components.AccountBalance
{
    public partial class AccountBalanceMainTreeGridViewModel : BizLogic
    {
        /// <summary>
        /// Update quantities from children
        /// </summary>
        private static void UpdateAmount(AccountBalanceTreeGridViewModel obj)
        {
            // Each column is the sum over direct children only, so deeper levels must be rolled up
            // first. With no children every quantity becomes zero.
            obj.Year_Begin_Quantity = obj.Children.Sum(p => p.Year_Begin_Quantity);
            obj.Period_Begin_Quantity = obj.Children.Sum(p => p.Period_Begin_Quantity);
            obj.Cur_Period_Debit_Quantity = obj.Children.Sum(p => p.Cur_Period_Debit_Quantity);
            obj.Cur_Period_Credit_Quantity = obj.Children.Sum(p => p.Cur_Period_Credit_Quantity);
            obj.Acc_Year_Debit_Quantity = obj.Children.Sum(p => p.Acc_Year_Debit_Quantity);
            obj.Acc_Year_Credit_Quantity = obj.Children.Sum(p => p.Acc_Year_Credit_Quantity);
            obj.Acc_Debit_Quantity = obj.Children.Sum(p => p.Acc_Debit_Quantity);
            obj.Acc_Credit_Quantity = obj.Children.Sum(p => p.Acc_Credit_Quantity);
            obj.Period_End_Quantity = obj.Children.Sum(p => p.Period_End_Quantity);
        }

        /// <summary>
        ///验证期初余额
        /// </summary>
        private static bool ConfirmBeginAmount(Models.SelectItem p)
        {
            // This is an exact, case-sensitive string match, so padded text fails. A null Data
            // throws NullReferenceException.
            return p.Data.ToString().Equals("307");
        }
        /// <summary>
        /// 验证期初数量
        /// </summary>
        private static bool ConfirmBeginQuantity(Models.SelectItem p)
        {
            return p.Data.ToString().Equals("311");
        }
        /// <summary>
        /// 验证期初外币余额
        /// </summary>
        private static bool ConfirmBeginFrmCurr(Models.SelectItem p)
        {
            // This uses the same test as ConfirmBeginAmount, so both accept and reject the same
            // items.
            return p.Data.ToString().Equals("307");
        }
        /// <summary>
        /// 验证期初数量
        /// </summary>
        private static bool ConfirmBeginFrmQuantity(Models.SelectItem p)
        {
            return p.Data.ToString().Equals("311");
        }
        /// <summary>
        /// 验证其他账分类
        /// </summary>
        private static bool ConfirmOtherTyp(Models.SelectItem p)
        {
            // The result is true if the text equals any of these six codes. The || chain stops at
            // the first match.
            return p.Data.ToString().Equals("306") || p.Data.ToString().Equals("314") || p.Data.ToString().Equals("322") ||
                p.Data.ToString().Equals("331") || p.Data.ToString().Equals("340") || p.Data.ToString().Equals("348");
        }
    }
}
