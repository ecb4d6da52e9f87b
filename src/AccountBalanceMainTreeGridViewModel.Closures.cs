using wUjTLCajjL71H1HGhL;
using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Export;
using Lorrolor.Logging;
using Lorrolor.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Lorrolor.Components.AccountBalance
{
	public partial class AccountBalanceMainTreeGridViewModel : BizLogic
	{
		private void QueryComposeData(ComposeFullInfo composeInfo, AccountBook[] accountBooks)
		{
			new ComposeSearchClosure { composeInfo = composeInfo, accountBooks = accountBooks, owner = this }.Search();
		}

		private void SaveExcel(string fileName)
		{
			new ae { fileName = fileName, fi = this }.ExportFile();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsNotExcludedOption(SelectItem obj)
		{
			return !((object)obj.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(2758)) && !((object)obj.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(2790));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFirstOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(2704));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSecondOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(2736));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsThirdOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3178));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFourthOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3216));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFifthOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3268));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSixthOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3316));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSeventhOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3372));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsEighthOption(SelectItem p)
		{
			return ((object)p.Data).ToString().Equals(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3424));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool HasAccountElementDir(AccountBalanceTreeGridViewModel u)
		{
			return !string.IsNullOrEmpty(u.Nc_Accountelement_Dir);
		}

		private sealed class ComposeSearchClosure
		{
			public ComposeFullInfo composeInfo;

			public AccountBook[] accountBooks;

			public AccountBalanceMainTreeGridViewModel owner;

			private static Func<AccountBook, string> bookIdSelector;

			private static Func<AccountBalanceTreeGridViewModel, bool> leafFilter;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Search()
			{
				try
				{
					owner.accountBalanceDictionary[IlJLjOhxgp9hKiDMU3.iAGT7PZUW(2406)] = (object)((ComposeInfo)composeInfo).compose_code;
					owner.accountBalanceDictionary[IlJLjOhxgp9hKiDMU3.iAGT7PZUW(1506)] = (object)string.Join(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(226), Enumerable.ToArray<string>(Enumerable.Select<AccountBook, string>((IEnumerable<AccountBook>)accountBooks, bookIdSelector ?? (bookIdSelector = new Func<AccountBook, string>(GetBookId)))));
					if (owner.accountBalanceDictionary.ContainsKey(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3906)))
					{
						owner.accountBalanceDictionary.Remove(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(3906));
					}
					owner.OriginalTreeGridItems = owner.service.Search_Account_BalanceForCompose(owner.accountBalanceDictionary, composeInfo, accountBooks);
					Resolver.Default.Resolve<IDispatcher>().BeginInvoke((Delegate)new Action(RefreshGrid), new object[0]);
				}
				catch (Exception ex)
				{
					Log.Default.Error(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(4984), ex);
					owner.ShowToast(string.Format(IlJLjOhxgp9hKiDMU3.iAGT7PZUW(5018), (object)ex.Message), ToastMode.Warn, 2000);
				}
				finally
				{
					owner.CloseAllBusy();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string GetBookId(AccountBook a)
			{
				return a.book_id;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void RefreshGrid()
			{
				owner.SetDisplayQuantity();
				((TreeGridViewModel)owner.treeGridViewModelCompose).Clear();
				owner.treeGridViewModelCompose.IsCompose = owner.IsCompose;
				Lorrolor.Controls.Data.TreeGridViewModelCompose treeGrid = owner.treeGridViewModelCompose;
				List<AccountBalanceTreeGridViewModel> rows = owner.OriginalTreeGridItems;
				Func<AccountBalanceTreeGridViewModel, bool> predicate;
				if ((predicate = leafFilter) == null)
				{
					predicate = (leafFilter = new Func<AccountBalanceTreeGridViewModel, bool>(IsLeaf));
				}
				((TreeGridViewModel)treeGrid).AddRange((IEnumerable)Enumerable.Where<AccountBalanceTreeGridViewModel>((IEnumerable<AccountBalanceTreeGridViewModel>)rows, predicate));
				owner.SetAccountLevel();
				owner.SetRowVisibility();
				owner.SetAccountNumber();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static bool IsLeaf(AccountBalanceTreeGridViewModel u)
			{
				return Enumerable.Count<AccountBalanceTreeGridViewModel>((IEnumerable<AccountBalanceTreeGridViewModel>)u.Children) == 0;
			}
		}

		private sealed class ItemListClosure
		{
			public ObservableCollection<SelectItem> itemList;
		}

		private sealed class SelectedItemsClosure
		{
			public ItemListClosure itemListScope;

			public List<SelectItem> list;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddItemByData(string p)
			{
				SelectItem item = Enumerable.FirstOrDefault<SelectItem>((IEnumerable<SelectItem>)itemListScope.itemList, (Func<SelectItem, bool>)delegate(SelectItem f)
				{
					return ((object)f.Data).ToString().Equals(p);
				});
				if ((object)item != null)
				{
					list.Add(item);
				}
			}
		}

		private sealed class ValueContainsClosure
		{
			public string s;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ValueContains(SelectItem u)
			{
				return Enumerable.Contains<string>((IEnumerable<string>)u.Value.Split(new char[]
				{
					'|'
				}), s);
			}
		}

		private sealed class StartDateClosure
		{
			public DateTime date;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MatchesYear(SelectItem p)
			{
				return p.Value.Equals(date.Year.ToString());
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MatchesMonth(SelectItem p)
			{
				return p.Value.Equals(date.Month.ToString());
			}
		}

		private sealed class EndDateClosure
		{
			public DateTime date;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MatchesYear(SelectItem p)
			{
				return p.Value.Equals(date.Year.ToString());
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MatchesMonth(SelectItem p)
			{
				return p.Value.Equals(date.Month.ToString());
			}
		}

		private sealed partial class ae
		{
			public string fileName;

			public AccountBalanceMainTreeGridViewModel fi;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ExportFile()
			{
				ExportHelper.ExportSingleExcelInvoke(fileName, new Func<string, string, bool>(fk));
			}

			private bool fk(string path, string name)
			{
				fi.ExportExcel(System.IO.Path.Combine(path, name));
				return true;
			}
		}
	}
}
