/*
 * Models one node of a tree of account balance rows for a grid, as a set of bindable properties
 * with no calculation of its own. Nine string fields, twenty-seven nullable decimal figures in
 * nine Balance, Quantity and Ori_Balance triplets, an integer level and a parent link sit beside
 * two child collections, Children and ComposeChildren. Every setter except Rec_Id's returns early
 * when the new value equals the stored one. Otherwise it stores the value and calls
 * OnPropertyChanged from NotifyPropertyChangedBase with a lambda selecting that property. Nothing
 * links Parent to either collection, so code that builds the tree must set both sides itself.
 */
namespace Lorrolor.Components.AccountBalance {
    using Lorrolor.Controls.Data;
    using Lorrolor.Utils;
    using System;
    using System.Dynamic;

    /// <summary>
    /// Has only a parameterless constructor, so every value arrives through property setters after
    /// construction. Each setter call that changes a value produces its own OnPropertyChanged call,
    /// which means filling one row field by field gives one call per changed property.
    /// </summary>
    public class AccountBalanceTreeGridViewModel : Lorrolor.Controls.Data.NotifyPropertyChangedBase {

        /// <summary>
        /// Each backing field below is written only by its matching property and, for some, by the
        /// constructor. No other member reads or writes it.
        /// </summary>
        private string _Accountelement_Code;

        /// <summary>
        /// The constructor starts this field as "" just like _Accountelement_Code, so a fresh row's
        /// name is non-null.
        /// </summary>
        private string _Accountelement_Name;

        /// <summary>
        /// The constructor leaves this field null, and only the Rec_Id setter ever writes it.
        /// </summary>
        private string _Rec_Id;

        /// <summary>
        /// The constructor also leaves this field null, and _FundName too. Calling a string member
        /// on Book_Id or FundName of a fresh row throws NullReferenceException.
        /// </summary>
        private string _Book_Id;

        private string _FundName;

        /// <summary>
        /// First of three _Accountelement_Dir strings, with the Qc and Qm ones further down. In
        /// field order each sits next to a different group of figures, and the constructor starts
        /// each as "".
        /// </summary>
        private string _Nc_Accountelement_Dir;

        /// <summary>
        /// First of the nine figure triplets. All twenty-seven figures start as null, which
        /// Nullable&lt;decimal&gt; keeps apart from 0m, and the setters treat a move between null
        /// and 0m as a change.
        /// </summary>
        private Nullable<decimal> _Year_Begin_Balance;

        private Nullable<decimal> _Year_Begin_Quantity;

        private Nullable<decimal> _Year_Begin_Ori_Balance;

        private string _Qc_Accountelement_Dir;

        private Nullable<decimal> _Period_Begin_Balance;

        private Nullable<decimal> _Period_Begin_Quantity;

        private Nullable<decimal> _Period_Begin_Ori_Balance;

        private Nullable<decimal> _Cur_Period_Debit_Balance;

        private Nullable<decimal> _Cur_Period_Debit_Quantity;

        private Nullable<decimal> _Cur_Period_Debit_Ori_Balance;

        private Nullable<decimal> _Cur_Period_Credit_Balance;

        private Nullable<decimal> _Cur_Period_Credit_Quantity;

        private Nullable<decimal> _Cur_Period_Credit_Ori_Balance;

        private Nullable<decimal> _Acc_Year_Debit_Balance;

        private Nullable<decimal> _Acc_Year_Debit_Quantity;

        private Nullable<decimal> _Acc_Year_Debit_Ori_Balance;

        private Nullable<decimal> _Acc_Year_Credit_Balance;

        private Nullable<decimal> _Acc_Year_Credit_Quantity;

        private Nullable<decimal> _Acc_Year_Credit_Ori_Balance;

        private Nullable<decimal> _Acc_Debit_Balance;

        private Nullable<decimal> _Acc_Debit_Quantity;

        private Nullable<decimal> _Acc_Debit_Ori_Balance;

        private Nullable<decimal> _Acc_Credit_Balance;

        private Nullable<decimal> _Acc_Credit_Quantity;

        private Nullable<decimal> _Acc_Credit_Ori_Balance;

        private string _Qm_Accountelement_Dir;

        private Nullable<decimal> _Period_End_Balance;

        private Nullable<decimal> _Period_End_Quantity;

        private Nullable<decimal> _Period_End_Ori_Balance;

        /// <summary>
        /// The constructor sets this field to "". No member of the class uses it to convert or
        /// label any of the decimal figures.
        /// </summary>
        private string _Original_Currency;

        /// <summary>
        /// This plain int starts at 0, and the constructor sets it to 0 again. The class never
        /// derives it from Parent, so depth stays whatever the tree builder writes.
        /// </summary>
        private int _Level_No;

        /// <summary>
        /// Holds the owning node. It is null for a root or until a caller assigns it, and the class
        /// never checks that this node appears in the parent's Children.
        /// </summary>
        private AccountBalanceTreeGridViewModel _Parent;

        /// <summary>
        /// The constructor creates this list empty, so it is non-null until a caller assigns null
        /// through the Children setter.
        /// </summary>
        private HugeObservableCollection<AccountBalanceTreeGridViewModel> _Children;

        /// <summary>
        /// A second child list, kept apart from _Children. Nothing in the class copies, merges or
        /// compares one with the other.
        /// </summary>
        private HugeObservableCollection<AccountBalanceTreeGridViewModel> _ComposeChildren;

        /// <summary>
        /// The setter compares strings by value. Assigning a new string instance with the same
        /// characters over a stored "1001" counts as equal and makes no OnPropertyChanged call.
        /// </summary>
        public string Accountelement_Code {
            // NoInlining tells the JIT to keep this accessor as a real call rather than folding it
            // into callers. Every accessor and the constructor carry the same attribute.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Accountelement_Code;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Equal values return early, so refilling a row with unchanged data makes no
                // redundant OnPropertyChanged calls.
                if ((this._Accountelement_Code != value)) {
                    this._Accountelement_Code = value;
                    // The lambda passes the property itself rather than a string literal, so a
                    // rename of the property carries into this call at compile time.
                    this.OnPropertyChanged(() => this.Accountelement_Code);
                }
            }
        }

        /// <summary>
        /// Follows the same compare, store and notify order as Accountelement_Code. Assigning null
        /// over a non-null name counts as a change and does notify.
        /// </summary>
        public string Accountelement_Name {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Accountelement_Name;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Accountelement_Name != value)) {
                    this._Accountelement_Name = value;
                    this.OnPropertyChanged(() => this.Accountelement_Name);
                }
            }
        }

        /// <summary>
        /// Unlike every other property here, this setter assigns the field straight away. It does
        /// no equality check and makes no OnPropertyChanged call, so observers that rely on that
        /// call see nothing when Rec_Id is set.
        /// </summary>
        public string Rec_Id {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Rec_Id;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this._Rec_Id = value;
            }
        }

        /// <summary>
        /// Starts null, so the first assignment of any non-null string passes the inequality test
        /// and notifies. Assigning null again while it is still null does not.
        /// </summary>
        public string Book_Id {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Book_Id;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Book_Id != value)) {
                    this._Book_Id = value;
                    this.OnPropertyChanged(() => this.Book_Id);
                }
            }
        }

        /// <summary>
        /// String != is ordinal and case-sensitive, so switching between "Fund" and "fund" counts
        /// as a change and notifies.
        /// </summary>
        public string FundName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._FundName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._FundName != value)) {
                    this._FundName = value;
                    this.OnPropertyChanged(() => this.FundName);
                }
            }
        }

        /// <summary>
        /// Holds free text that the class checks against nothing. Any string is accepted and stored
        /// as given.
        /// </summary>
        public string Nc_Accountelement_Dir {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Nc_Accountelement_Dir;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Nc_Accountelement_Dir != value)) {
                    this._Nc_Accountelement_Dir = value;
                    this.OnPropertyChanged(() => this.Nc_Accountelement_Dir);
                }
            }
        }

        /// <summary>
        /// The lifted != on Nullable&lt;decimal&gt; compares numeric values. With 100.0m stored,
        /// assigning 100.00m is equal, so the field keeps 100.0m with its one decimal place and no
        /// call is made.
        /// </summary>
        public Nullable<decimal> Year_Begin_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Year_Begin_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // null != null is false and null != 0m is true. Clearing an already-null figure
                // therefore does nothing, while setting 0m to null stores null and notifies.
                if ((this._Year_Begin_Balance != value)) {
                    this._Year_Begin_Balance = value;
                    this.OnPropertyChanged(() => this.Year_Begin_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the year-begin triplet. Like every figure it is independent, and
        /// no setter changes a sibling such as Year_Begin_Balance.
        /// </summary>
        public Nullable<decimal> Year_Begin_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Year_Begin_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Year_Begin_Quantity != value)) {
                    this._Year_Begin_Quantity = value;
                    this.OnPropertyChanged(() => this.Year_Begin_Quantity);
                }
            }
        }

        /// <summary>
        /// The Ori_Balance member of the year-begin triplet. Nothing in the class ties it to
        /// Original_Currency or converts between it and Year_Begin_Balance.
        /// </summary>
        public Nullable<decimal> Year_Begin_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Year_Begin_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Year_Begin_Ori_Balance != value)) {
                    this._Year_Begin_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Year_Begin_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// Sits between the year-begin and period-begin groups in field order. Like the other Dir
        /// strings, it has no effect on any figure.
        /// </summary>
        public string Qc_Accountelement_Dir {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Qc_Accountelement_Dir;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Qc_Accountelement_Dir != value)) {
                    this._Qc_Accountelement_Dir = value;
                    this.OnPropertyChanged(() => this.Qc_Accountelement_Dir);
                }
            }
        }

        /// <summary>
        /// No setter recomputes this figure from the year-begin figures or from any cumulative
        /// figure. Whoever fills the row sets any relation between them.
        /// </summary>
        public Nullable<decimal> Period_Begin_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_Begin_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_Begin_Balance != value)) {
                    this._Period_Begin_Balance = value;
                    this.OnPropertyChanged(() => this.Period_Begin_Balance);
                }
            }
        }

        /// <summary>
        /// Stored on its own terms, separate from Period_Begin_Balance. A quantity with a balance
        /// of null, or the reverse, is accepted.
        /// </summary>
        public Nullable<decimal> Period_Begin_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_Begin_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_Begin_Quantity != value)) {
                    this._Period_Begin_Quantity = value;
                    this.OnPropertyChanged(() => this.Period_Begin_Quantity);
                }
            }
        }

        /// <summary>
        /// Completes the period-begin triplet. All three of its values can differ in null-ness and
        /// scale without any check.
        /// </summary>
        public Nullable<decimal> Period_Begin_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_Begin_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_Begin_Ori_Balance != value)) {
                    this._Period_Begin_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Period_Begin_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// Debit and credit figures are stored apart and never netted here. A debit of 50m and a
        /// credit of 20m stay 50m and 20m, and no 30m is kept anywhere.
        /// </summary>
        public Nullable<decimal> Cur_Period_Debit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Debit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Debit_Balance != value)) {
                    this._Cur_Period_Debit_Balance = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Debit_Balance);
                }
            }
        }

        /// <summary>
        /// Negative values are accepted just as for every other decimal figure, since the setter
        /// tests only for inequality.
        /// </summary>
        public Nullable<decimal> Cur_Period_Debit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Debit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Debit_Quantity != value)) {
                    this._Cur_Period_Debit_Quantity = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Debit_Quantity);
                }
            }
        }

        /// <summary>
        /// The Ori_Balance member of the current-period debit triplet, with the same early-return
        /// rule as its siblings.
        /// </summary>
        public Nullable<decimal> Cur_Period_Debit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Debit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Debit_Ori_Balance != value)) {
                    this._Cur_Period_Debit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Debit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// Mirrors Cur_Period_Debit_Balance on the credit side. Changing one never raises a
        /// notification for the other.
        /// </summary>
        public Nullable<decimal> Cur_Period_Credit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Credit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Credit_Balance != value)) {
                    this._Cur_Period_Credit_Balance = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Credit_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the current-period credit triplet, stored independently of
        /// Cur_Period_Debit_Quantity.
        /// </summary>
        public Nullable<decimal> Cur_Period_Credit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Credit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Credit_Quantity != value)) {
                    this._Cur_Period_Credit_Quantity = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Credit_Quantity);
                }
            }
        }

        /// <summary>
        /// The last current-period figure. Like the others it is null on a fresh row until
        /// assigned.
        /// </summary>
        public Nullable<decimal> Cur_Period_Credit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Cur_Period_Credit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Cur_Period_Credit_Ori_Balance != value)) {
                    this._Cur_Period_Credit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Cur_Period_Credit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// The Acc_Year figures form another debit and credit pair of triplets. They are plain
        /// stored values, and nothing adds the Cur_Period figures into them.
        /// </summary>
        public Nullable<decimal> Acc_Year_Debit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Debit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Debit_Balance != value)) {
                    this._Acc_Year_Debit_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Debit_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the Acc_Year debit triplet. No rule ties it to
        /// Acc_Year_Debit_Balance.
        /// </summary>
        public Nullable<decimal> Acc_Year_Debit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Debit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Debit_Quantity != value)) {
                    this._Acc_Year_Debit_Quantity = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Debit_Quantity);
                }
            }
        }

        /// <summary>
        /// Completes the Acc_Year debit triplet, with the same null and scale behaviour shown for
        /// Year_Begin_Balance.
        /// </summary>
        public Nullable<decimal> Acc_Year_Debit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Debit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Debit_Ori_Balance != value)) {
                    this._Acc_Year_Debit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Debit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// The credit counterpart of Acc_Year_Debit_Balance, stored and notified separately.
        /// </summary>
        public Nullable<decimal> Acc_Year_Credit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Credit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Credit_Balance != value)) {
                    this._Acc_Year_Credit_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Credit_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the Acc_Year credit triplet.
        /// </summary>
        public Nullable<decimal> Acc_Year_Credit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Credit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Credit_Quantity != value)) {
                    this._Acc_Year_Credit_Quantity = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Credit_Quantity);
                }
            }
        }

        /// <summary>
        /// Completes the Acc_Year credit triplet.
        /// </summary>
        public Nullable<decimal> Acc_Year_Credit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Year_Credit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Year_Credit_Ori_Balance != value)) {
                    this._Acc_Year_Credit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Year_Credit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// The Acc_ figures without Year are a separate set of six values. The class keeps no rule
        /// linking them to the Acc_Year figures.
        /// </summary>
        public Nullable<decimal> Acc_Debit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Debit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Debit_Balance != value)) {
                    this._Acc_Debit_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Debit_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the Acc_ debit triplet, stored as given.
        /// </summary>
        public Nullable<decimal> Acc_Debit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Debit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Debit_Quantity != value)) {
                    this._Acc_Debit_Quantity = value;
                    this.OnPropertyChanged(() => this.Acc_Debit_Quantity);
                }
            }
        }

        /// <summary>
        /// Completes the Acc_ debit triplet.
        /// </summary>
        public Nullable<decimal> Acc_Debit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Debit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Debit_Ori_Balance != value)) {
                    this._Acc_Debit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Debit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// The credit counterpart of Acc_Debit_Balance. Debit and credit are never combined in this
        /// class.
        /// </summary>
        public Nullable<decimal> Acc_Credit_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Credit_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Credit_Balance != value)) {
                    this._Acc_Credit_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Credit_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the Acc_ credit triplet.
        /// </summary>
        public Nullable<decimal> Acc_Credit_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Credit_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Credit_Quantity != value)) {
                    this._Acc_Credit_Quantity = value;
                    this.OnPropertyChanged(() => this.Acc_Credit_Quantity);
                }
            }
        }

        /// <summary>
        /// Completes the Acc_ credit triplet and the last of the eight triplets that come before
        /// the period-end figures.
        /// </summary>
        public Nullable<decimal> Acc_Credit_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Acc_Credit_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Acc_Credit_Ori_Balance != value)) {
                    this._Acc_Credit_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Acc_Credit_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// The third Dir string, placed just before the period-end triplet in field order. Like the
        /// other two, it starts as "".
        /// </summary>
        public string Qm_Accountelement_Dir {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Qm_Accountelement_Dir;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Qm_Accountelement_Dir != value)) {
                    this._Qm_Accountelement_Dir = value;
                    this.OnPropertyChanged(() => this.Qm_Accountelement_Dir);
                }
            }
        }

        /// <summary>
        /// This figure is not derived. Setting Period_Begin_Balance or any debit or credit figure
        /// leaves it unchanged, so a caller that changes those inputs must reassign it too.
        /// </summary>
        public Nullable<decimal> Period_End_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_End_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_End_Balance != value)) {
                    this._Period_End_Balance = value;
                    this.OnPropertyChanged(() => this.Period_End_Balance);
                }
            }
        }

        /// <summary>
        /// The quantity member of the period-end triplet, independent of every other quantity.
        /// </summary>
        public Nullable<decimal> Period_End_Quantity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_End_Quantity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_End_Quantity != value)) {
                    this._Period_End_Quantity = value;
                    this.OnPropertyChanged(() => this.Period_End_Quantity);
                }
            }
        }

        /// <summary>
        /// The last of the twenty-seven figures. Like the rest it starts null and notifies only on
        /// a real change of value.
        /// </summary>
        public Nullable<decimal> Period_End_Ori_Balance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Period_End_Ori_Balance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Period_End_Ori_Balance != value)) {
                    this._Period_End_Ori_Balance = value;
                    this.OnPropertyChanged(() => this.Period_End_Ori_Balance);
                }
            }
        }

        /// <summary>
        /// Starts as "", and only this setter changes it. No figure's setter reads it.
        /// </summary>
        public string Original_Currency {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Original_Currency;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Original_Currency != value)) {
                    this._Original_Currency = value;
                    this.OnPropertyChanged(() => this.Original_Currency);
                }
            }
        }

        /// <summary>
        /// The int comparison is exact. Setting 0 on a fresh row equals the constructor's 0, so no
        /// call is made.
        /// </summary>
        public int Level_No {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Level_No;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Level_No != value)) {
                    this._Level_No = value;
                    this.OnPropertyChanged(() => this.Level_No);
                }
            }
        }

        /// <summary>
        /// Compared by reference. Assigning a different object with identical figures is a change,
        /// while assigning the same instance again is not, and neither updates the parent's
        /// Children.
        /// </summary>
        public AccountBalanceTreeGridViewModel Parent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Parent;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._Parent != value)) {
                    this._Parent = value;
                    this.OnPropertyChanged(() => this.Parent);
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection notifies once for Children. Adding or removing items in
        /// the existing collection does not pass through this setter.
        /// </summary>
        public Lorrolor.Utils.HugeObservableCollection<AccountBalanceTreeGridViewModel> Children {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._Children;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The test is by reference, so assigning null notifies. Afterwards Children
                // returns null instead of the empty collection made in the constructor.
                if ((this._Children != value)) {
                    this._Children = value;
                    this.OnPropertyChanged(() => this.Children);
                }
            }
        }

        /// <summary>
        /// Same reference rule as Children. A caller may assign the very same collection instance
        /// to both properties, and the class does not prevent it.
        /// </summary>
        public Lorrolor.Utils.HugeObservableCollection<AccountBalanceTreeGridViewModel> ComposeChildren {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this._ComposeChildren;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this._ComposeChildren != value)) {
                    this._ComposeChildren = value;
                    this.OnPropertyChanged(() => this.ComposeChildren);
                }
            }
        }

        /// <summary>
        /// Sets six string fields to "", Level_No to 0, and both child lists to new empty
        /// collections. Rec_Id, Book_Id, FundName, Parent and all twenty-seven figures keep their
        /// default of null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AccountBalanceTreeGridViewModel() {
            // Writes go to the backing fields, not through the properties, so construction itself
            // makes no OnPropertyChanged call.
            this._Accountelement_Code = "";
            this._Accountelement_Name = "";
            this._Nc_Accountelement_Dir = "";
            this._Qc_Accountelement_Dir = "";
            this._Qm_Accountelement_Dir = "";
            this._Original_Currency = "";
            this._Level_No = 0;
            // Each node gets its own new pair of collections, so two rows never share a child list
            // unless a caller assigns one to both.
            this._Children = new Lorrolor.Utils.HugeObservableCollection<AccountBalanceTreeGridViewModel>();
            this._ComposeChildren = new Lorrolor.Utils.HugeObservableCollection<AccountBalanceTreeGridViewModel>();
        }
    }
}
