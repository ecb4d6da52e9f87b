/*
 * Shows the entry lines of one voucher whenever the control is given a parameter dictionary as its
 * data context, by asking the balance service for all detail rows of that book on that single day
 * and keeping those with the matching voucher number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 凭证查看：明细账双击的凭证（账簿、日期、凭证号）的分录
    /// </summary>
    public partial class VoucherAddDialog : UserControl
    {
        public VoucherAddDialog()
        {
            InitializeComponent();
            DataContextChanged += VoucherAddDialog_DataContextChanged;
        }

        private void VoucherAddDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var parms = DataContext as IDictionary<string, object>;
            // Any other data context, null included, leaves the title and grid as they were.
            if (parms == null)
            {
                return;
            }
            // The dashes are removed from the date, and that same day is used as both the start
            // and the end of the query range.
            string date = parms["InWhere"].ToString().Replace("-", "");
            string voucherNo = parms["InVoucherNo"].ToString();
            var query = new Dictionary<string, object>
            {
                { "InBookId", parms["InBookId"] },
                { "InAccountelementCode", string.Empty },
                { "InBeginDate", date },
                { "InEndDate", date }
            };
            VoucherTitle.Text = string.Format("{0} 记字第{1}号", parms["InWhere"], voucherNo);
            // The voucher number is matched here, after the service returns every row for the day,
            // since the query carries an empty account element code.
            LineGrid.ItemsSource = new AccountBalanceService().Search_Account_Balance_Detail(query).Where(x => x.Voucher_No == voucherNo).ToList();
        }
    }
}
