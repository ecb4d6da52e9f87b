/*
 * Holds one node of the account subject tree: its code, its name, the check state used by the
 * selection dialog, a link to its parent node, its children, and a string passed in as
 * accountParent. IsChecked, AccountName, Parent and Children raise change notifications only when
 * the value actually changes, while AccountCode and AccountelementParent are plain fields. The
 * constructor writes the strings and the flag directly and always starts with an empty Children
 * collection and no Parent.
 */
using Lorrolor.Controls.Data;
using Lorrolor.Utils;


namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// 账户结构表根
    /// </summary>
    public class AccountSubjectViewModel : NotifyPropertyChangedBase
    {
        private bool isChecked;
        private string accountName;
        /// <summary>
        /// Object link to the parent node. The dialog groups tree rows by it and walks it upward to
        /// expand ancestors.
        /// </summary>
        private AccountSubjectViewModel parent;
        /// <summary>
        /// A node whose collection is empty counts as a leaf and is added to the dialog's tree
        /// directly.
        /// </summary>
        private HugeObservableCollection<AccountSubjectViewModel> children;
        private string accountelementParent;
        private string accountCode;

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.OnPropertyChanged(() => IsChecked);
                }
            }
        }

        public string AccountName
        {
            get
            {
                return this.accountName;
            }
            set
            {
                if (this.accountName != value)
                {
                    this.accountName = value;
                    this.OnPropertyChanged(() => AccountName);
                }
            }
        }

        public AccountSubjectViewModel Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                if (this.parent != value)
                {
                    this.parent = value;
                    this.OnPropertyChanged(() => Parent);
                }
            }
        }

        public HugeObservableCollection<AccountSubjectViewModel> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                if (this.children != value)
                {
                    this.children = value;
                    this.OnPropertyChanged(() => Children);
                }
            }
        }

        public string AccountelementParent
        {
            get
            {
                return this.accountelementParent;
            }
            set
            {
                this.accountelementParent = value;
            }
        }

        public string AccountCode
        {
            get
            {
                return this.accountCode;
            }
            set
            {
                this.accountCode = value;
            }
        }

        public AccountSubjectViewModel(string accountCode, string accountName, bool isChecked, string accountParent)
        {
            // Backing fields are written directly, so no change notifications fire during
            // construction.
            this.accountName = accountName;
            this.isChecked = isChecked;
            this.AccountelementParent = accountParent;
            this.AccountCode = accountCode;
            // Created here so Children is never null after construction unless it is replaced; the
            // dialog reads Children.Count on every node.
            this.children= new HugeObservableCollection<AccountSubjectViewModel>();
        }
    }
}
