/*
 * Holds one row of account balance detail data as a set of string and nullable decimal properties,
 * each with a private backing field. Every setter writes its field and raises a change
 * notification only when the incoming value differs from the stored one, so binding targets are
 * told only about real changes. Nothing is computed or validated here: each value is stored
 * exactly as assigned, and the properties never read or update one another.
 */
using Lorrolor.Controls.Data;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// Inherits its notification method from NotifyPropertyChangedBase. No constructor is declared,
    /// so a new instance has every property null and raises no notification until a setter changes
    /// something.
    /// </summary>
    public class AccountBalanceDetailDataGridViewModel : NotifyPropertyChangedBase
    {
        #region priparty
        /// <summary>
        /// Backing fields start as null, including the decimal? ones, which means "no value" rather
        /// than zero.
        /// </summary>
        private string _Rec_Id;
        private string _Book_Id;
        private string _FundName;
        private string _Accountelement_Code;
        private string _Accountelement_Name;
        private string _Fiscal_Year;
        private string _Fiscal_Month;
        private string _Day;
        private string _Voucher_No;
        private string _Voucher_Abstract;
        private decimal? _Debit_Balance;
        private decimal? _Debit_Quantity;
        private decimal? _Debit_Ori_Balance;
        private decimal? _Credit_Balance;
        private decimal? _Credit_Quantity;
        private decimal? _Credit_Ori_Balance;
        private decimal? _Standard_Balance;
        private decimal? _Quantity;
        private decimal? _Original_Balance;
        private string _Original_Currency;
        private string _Accountelement_Dir;
        #endregion
		#region property
        /// <summary>
        /// All string properties follow this pattern: the getter returns the field, and the setter
        /// stores and notifies only on a change.
        /// </summary>
        public string Rec_Id
        {
	        get{return _Rec_Id;}
	        set
            {
	            // For strings, != compares contents ordinally and case-sensitively. Assigning a
	            // different string object with the same text raises nothing, but "a" to "A" or
	            // null to "" does raise a notification.
	            if(_Rec_Id!=value)
	            {
		            _Rec_Id = value;
		            // The notification gets a lambda that refers to the property itself rather
		            // than a string literal, so renaming the property through the compiler or
		            // refactoring tools keeps this call in step with it.
		            OnPropertyChanged(() =>  Rec_Id);
	            }
            }
        }
        public string Book_Id
        {
	        get{return _Book_Id;}
	        set
            {
	            if(_Book_Id!=value)
	            {
		            _Book_Id = value;
		            OnPropertyChanged(() =>  Book_Id);
	            }
            }
        }
        public string FundName
        {
	        get{return _FundName;}
	        set
            {
	            if(_FundName!=value)
	            {
		            _FundName = value;
		            OnPropertyChanged(() =>  FundName);
	            }
            }
        }
        public string Accountelement_Code
        {
	        get{return _Accountelement_Code;}
	        set
            {
	            if(_Accountelement_Code!=value)
	            {
		            _Accountelement_Code = value;
		            OnPropertyChanged(() =>  Accountelement_Code);
	            }
            }
        }
        public string Accountelement_Name
        {
	        get{return _Accountelement_Name;}
	        set
            {
	            if(_Accountelement_Name!=value)
	            {
		            _Accountelement_Name = value;
		            OnPropertyChanged(() =>  Accountelement_Name);
	            }
            }
        }
        /// <summary>
        /// Year, month and day are kept as text, so "3" and "03" count as different values and both
        /// trigger a notification. No range or format check is applied.
        /// </summary>
        public string Fiscal_Year
        {
	        get{return _Fiscal_Year;}
	        set
            {
	            if(_Fiscal_Year!=value)
	            {
		            _Fiscal_Year = value;
		            OnPropertyChanged(() =>  Fiscal_Year);
	            }
            }
        }
        public string Fiscal_Month
        {
	        get{return _Fiscal_Month;}
	        set
            {
	            if(_Fiscal_Month!=value)
	            {
		            _Fiscal_Month = value;
		            OnPropertyChanged(() =>  Fiscal_Month);
	            }
            }
        }
        public string Day
        {
	        get{return _Day;}
	        set
            {
	            if(_Day!=value)
	            {
		            _Day = value;
		            OnPropertyChanged(() =>  Day);
	            }
            }
        }
        public string Voucher_No
        {
	        get{return _Voucher_No;}
	        set
            {
	            if(_Voucher_No!=value)
	            {
		            _Voucher_No = value;
		            OnPropertyChanged(() =>  Voucher_No);
	            }
            }
        }
        public string Voucher_Abstract
        {
	        get{return _Voucher_Abstract;}
	        set
            {
	            if(_Voucher_Abstract!=value)
	            {
		            _Voucher_Abstract = value;
		            OnPropertyChanged(() =>  Voucher_Abstract);
	            }
            }
        }
        /// <summary>
        /// The decimal? properties use the same pattern with lifted comparison. null to null is
        /// equal and raises nothing, while null to 0 is a change and notifies.
        /// </summary>
        public decimal? Debit_Balance
        {
	        get{return _Debit_Balance;}
	        set
            {
	            // Decimal equality ignores scale. If the field holds 1.0 and 1.00 is assigned, the
	            // values compare equal, so nothing is stored, no notification is raised, and the
	            // field keeps its 1.0 representation.
	            if(_Debit_Balance!=value)
	            {
		            _Debit_Balance = value;
		            OnPropertyChanged(() =>  Debit_Balance);
	            }
            }
        }
        public decimal? Debit_Quantity
        {
	        get{return _Debit_Quantity;}
	        set
            {
	            if(_Debit_Quantity!=value)
	            {
		            _Debit_Quantity = value;
		            OnPropertyChanged(() =>  Debit_Quantity);
	            }
            }
        }
        public decimal? Debit_Ori_Balance
        {
	        get{return _Debit_Ori_Balance;}
	        set
            {
	            if(_Debit_Ori_Balance!=value)
	            {
		            _Debit_Ori_Balance = value;
		            OnPropertyChanged(() =>  Debit_Ori_Balance);
	            }
            }
        }
        public decimal? Credit_Balance
        {
	        get{return _Credit_Balance;}
	        set
            {
	            if(_Credit_Balance!=value)
	            {
		            _Credit_Balance = value;
		            OnPropertyChanged(() =>  Credit_Balance);
	            }
            }
        }
        public decimal? Credit_Quantity
        {
	        get{return _Credit_Quantity;}
	        set
            {
	            if(_Credit_Quantity!=value)
	            {
		            _Credit_Quantity = value;
		            OnPropertyChanged(() =>  Credit_Quantity);
	            }
            }
        }
        public decimal? Credit_Ori_Balance
        {
	        get{return _Credit_Ori_Balance;}
	        set
            {
	            if(_Credit_Ori_Balance!=value)
	            {
		            _Credit_Ori_Balance = value;
		            OnPropertyChanged(() =>  Credit_Ori_Balance);
	            }
            }
        }
        /// <summary>
        /// Standard_Balance is set on its own and is not derived from the debit or credit values,
        /// so keeping them consistent is up to whatever fills this object.
        /// </summary>
        public decimal? Standard_Balance
        {
	        get{return _Standard_Balance;}
	        set
            {
	            if(_Standard_Balance!=value)
	            {
		            _Standard_Balance = value;
		            OnPropertyChanged(() =>  Standard_Balance);
	            }
            }
        }
        /// <summary>
        /// Quantity and Original_Balance are stored independently of the debit and credit quantity
        /// and balance fields in the same way.
        /// </summary>
        public decimal? Quantity
        {
	        get{return _Quantity;}
	        set
            {
	            if(_Quantity!=value)
	            {
		            _Quantity = value;
		            OnPropertyChanged(() =>  Quantity);
	            }
            }
        }
        public decimal? Original_Balance
        {
	        get{return _Original_Balance;}
	        set
            {
	            if(_Original_Balance!=value)
	            {
		            _Original_Balance = value;
		            OnPropertyChanged(() =>  Original_Balance);
	            }
            }
        }
        /// <summary>
        /// Original_Currency is a free string with no check against any known currency code.
        /// </summary>
        public string Original_Currency
        {
	        get{return _Original_Currency;}
	        set
            {
	            if(_Original_Currency!=value)
	            {
		            _Original_Currency = value;
		            OnPropertyChanged(() =>  Original_Currency);
	            }
            }
        }
        /// <summary>
        /// This last property follows the same compare, store and notify pattern, so a new column
        /// added here needs its own field and its own OnPropertyChanged call to appear in bindings.
        /// </summary>
        public string Accountelement_Dir
        {
	        get{return _Accountelement_Dir;}
	        set
            {
	            if(_Accountelement_Dir!=value)
	            {
		            _Accountelement_Dir = value;
		            OnPropertyChanged(() =>  Accountelement_Dir);
	            }
            }
        }
        #endregion
    }
}
