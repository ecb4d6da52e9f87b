/*
 * Backs a dialog for choosing account subjects. LoadData fetches the subject list on a background
 * task from AccountBalanceService, either for one book or for a compose of several books, then
 * builds a TreeGridViewModel on the dispatcher from the leaf subjects, grouped by their Parent.
 * Previously selected codes are found and their ancestors expanded through SetExpandTree, which
 * the search box also uses once loading has finished. Apply joins the codes of every checked
 * subject into one string and raises Applied with that string as sender, and Cancel raises
 * Canceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorrolor.Core;
using System.Windows.Input;
using Lorrolor.Models;
using Lorrolor.Controls.Data;
using Lorrolor.Data;
using TORREBEX.WPF.Core;
using Lorrolor.Utils;
using Lorrolor.Controls;

namespace Lorrolor.Components.AccountBalance
{
    [Lorrolor.Core.DialogAttribute(TypeName = "Lorrolor.Components.AccountBalance.AccountSubjectSelectDialog,Lorrolor.Components.AccountBalance")]
    public class AccountSubjectSelectDialogViewModel : Lorrolor.Controls.Data.BizLogic
    {
        /// <summary>
        /// Flat list of every loaded subject, parents included. LoadData replaces it, and when the
        /// load returns no items it becomes an empty list rather than null, so Apply and search can
        /// still enumerate it.
        /// </summary>
        public List<AccountSubjectViewModel> _accountSubjectViewModelList;
        private readonly ICommand _ApplyCommand;
        private readonly ICommand _CancelCommand;
        private readonly ICommand _SearchCommand;
        /// <summary>
        /// Becomes true only after a non-empty load, so typing in AccountTextBox starts a search
        /// only once the tree has data.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Previously selected codes in reverse order, reset on each load.
        /// </summary>
        private string[] listArr;
        private string accountSubject;
        private TreeGridViewModel treeSource;
        private EventHandler _Applied;
        private EventHandler _Canceled;
        /// <summary>
        /// Ancestor nodes to expand, each mapped to true. Every SetExpandTree call rebuilds it and
        /// passes it to TreeSource.SetExpandStatus.
        /// </summary>
        public Dictionary<object, bool> _ExpandList = new Dictionary<object, bool>();
        private bool isCompose;
        private long bookId;
        private FaTreeGrid faTreeGrid;
        private AccountBook[] accountBooks;
        private ComposeFullInfo composeInfo;

        public bool IsCompose
        {
            get { return isCompose; }
            internal set { isCompose = value; }
        }

        public string AccountTextBox
        {
            get { return accountSubject; }
            set
            {
                if (this.accountSubject != value)
                {
                    this.accountSubject = value;
                    OnPropertyChanged(() => AccountTextBox);
                    // LoadData assigns this property while isLoaded is false, so restoring the
                    // initial text does not start a search.
                    if (isLoaded)
                        OnSearch();
                }
            }
        }

        public TreeGridViewModel TreeSource
        {
            get { return this.treeSource; }
            set
            {
                if (this.treeSource != value)
                {
                    this.treeSource = value;
                    this.OnPropertyChanged(() => TreeSource);
                }
            }
        }

        public event EventHandler Applied
        {
            add { _Applied += value; }
            remove { _Applied -= value; }
        }

        public event EventHandler Canceled
        {
            add { _Canceled += value; }
            remove { _Canceled -= value; }
        }

        public ICommand ApplyCommand
        {
            get { return _ApplyCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _CancelCommand; }
        }

        public ICommand SearchCommand
        {
            get
            {
                return _SearchCommand;
            }
        }

        public long BookId
        {
            get { return this.bookId; }
            set { this.bookId = value; }
        }

        public FaTreeGrid FaTreeGrid
        {
            get { return faTreeGrid; }
            set { faTreeGrid = value; }
        }

        public AccountBook[] AccountBooks
        {
            get { return accountBooks; }
            internal set { accountBooks = value; }
        }

        public ComposeFullInfo ComposeInfo
        {
            get { return this.composeInfo; }
            internal set { composeInfo = value; }
        }


        public AccountSubjectSelectDialogViewModel()
        {
            this._accountSubjectViewModelList = new List<AccountSubjectViewModel>();
            _ApplyCommand = new RelayCommand(OnApply);
            _CancelCommand = new RelayCommand(OnCancel);
            _SearchCommand = new RelayCommand(OnSearch);
        }

        public void LoadData(string accountSubject, AccountBalanceService accountBalanceService)
        {
            // State is reset before the busy check, so a call made while busy still clears the
            // tree and the expand list but starts no new load.
            isLoaded = false;
            _ExpandList.Clear();
            TreeSource = null;
            if (!IsBusy)
            {
                ShowBusy("", false);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        //获取已选择科目
                        listArr = null;
                        if (accountSubject != null)
                        {
                            listArr = accountSubject.Split(',');
                            // Later SetExpandTree calls handle the codes that came first in the
                            // string. Each call clears the expand list and replaces the selection,
                            // so the first code of the original string decides the final state.
                            // For example, "1001,1002" is handled as 1002 and then 1001.
                            Array.Reverse(listArr);//数据反向遍历，优先选择父级项
                            AccountTextBox = accountSubject;
                        }
                        _accountSubjectViewModelList = null;
                        if (!IsCompose)
                        {
                            _accountSubjectViewModelList = accountBalanceService.Get_ElementMessageByXml(BookId, listArr);
                        }
                        else
                        {
                            // With no AccountBooks the list stays null, and the load is reported
                            // as failed below.
                            if (AccountBooks != null)
                                _accountSubjectViewModelList = accountBalanceService.Get_ElementMessageByXmlForCompose(ComposeInfo.compose_code, AccountBooks.Select(a => a.book_id).ToArray(), listArr);
                        }

                        if (_accountSubjectViewModelList != null && _accountSubjectViewModelList.Count > 0)
                        {
                            isLoaded = true;
                            // The tree is built through the dispatcher because it is bound UI
                            // state.
                            Resolver.Default.Resolve<IDispatcher>().Invoke(new Action(() =>
                            {
                                TreeSource = new TreeGridViewModel()
                                {
                                    GroupSelector = OnGrouping,

                                };
                                TreeSource.OrderStrategy = TreeGridOrderStrategy.ValueFirst;
                                TreeSource.ParentNodeOrderByMode = ParentNodeOrderByMode.ByName;
                                // Only leaves are added; their parents appear through OnGrouping,
                                // which groups each node under its Parent.
                                TreeSource.AddRange(_accountSubjectViewModelList.Where(u => u.Children.Count == 0));

                                if (listArr != null)
                                    foreach (var element in listArr)
                                    {
                                        SetExpandTree(element);
                                    }
                            }));
                        }
                        else
                        {
                            _accountSubjectViewModelList = new List<AccountSubjectViewModel>();
                            Resolver.Default.Resolve<IMessageBox>().Show("数据加载不成功!", "提示", Lorrolor.Utils.MessageBoxButton.OK, Lorrolor.Utils.MessageBoxImage.Warning, Lorrolor.Utils.MessageBoxResult.OK);
                            // The return still passes through finally, so the busy indicator is
                            // closed on failure too.
                            return;
                        }
                    }
                    finally
                    {
                        CloseAllBusy();
                    }
                });
            }
        }

        private object OnGrouping(object obj)
        {
            var model = obj as AccountSubjectViewModel;
            return model == null ? null : model.Parent;
        }

        private void OnApply()
        {
            // Copies the list; AsOrdered keeps the original order despite the parallel query.
            var ret = _accountSubjectViewModelList.AsParallel().AsOrdered().ToList();
            var findList = ret.FindAll(p => p.IsChecked == true);
            var selectedCodes = string.Empty;
            if (findList != null)
                foreach (var item in findList)
                {
                    // Each code is followed by a separator from TuplesHelper.SplitChars, and the
                    // last separator is trimmed below. For example, checked codes 1001 and 1002
                    // give both codes with one separator between them.
                    selectedCodes += item.AccountCode + TuplesHelper.SplitChars[160];
                }

            if (!string.IsNullOrEmpty(selectedCodes))
            {
                // Removes the final character, the separator after the last code. When nothing is
                // checked, the string stays empty and is still raised.
                selectedCodes = selectedCodes.Substring(0, selectedCodes.Length - 1);
            }
            if (_Applied != null)
                _Applied(selectedCodes, EventArgs.Empty);
        }

        private void OnCancel()
        {
            if (_Canceled != null)
                _Canceled(this, EventArgs.Empty);
        }

        private void OnSearch()
        {
            if (!string.IsNullOrEmpty(AccountTextBox))
            {
                SetExpandTree(AccountTextBox);
                // FaTreeGrid must be assigned by the view before a search with non-empty text
                // runs.
                if (FaTreeGrid.SelectedItem != null)
                {
                    FaTreeGrid.ScrollIntoView(FaTreeGrid.SelectedItem);
                }
            }
        }

        /// <summary>
        /// 设置树的展开状态
        /// </summary>
        /// <param name="text">要筛选的文本</param>
        private void SetExpandTree(string text)
        {
            var ret = _accountSubjectViewModelList.AsParallel().AsOrdered().ToList();
            // Takes the first subject in list order whose code or name begins with the text. With
            // no match, the selection and expansion stay unchanged. For example, text "10" picks
            // the first subject whose code starts with 10.
            var selectedItem = ret.Find(p => p.AccountCode.StartsWith(text) || p.AccountName.StartsWith(text));
            if (selectedItem != null)
            {
                this.TreeSource.SelectedItem = selectedItem;
                // Cleared so that only the ancestors of the newly selected item are expanded.
                _ExpandList.Clear();
                AddParentExpandList(selectedItem);

                this.TreeSource.SetExpandStatus(_ExpandList);
            }
        }

        private void AddParentExpandList(AccountSubjectViewModel accountSubjectViewModel)
        {
            // Recurses upward until it reaches a node with no Parent. For C under B under A, it
            // adds B and then A.
            var parent = accountSubjectViewModel.Parent;
            if (parent != null)
            {
                // The check avoids the exception that Dictionary.Add throws on a duplicate key.
                if (!_ExpandList.ContainsKey(parent))
                {
                    _ExpandList.Add(parent, true);
                }
                AddParentExpandList(parent);
            }
        }
    }
}
