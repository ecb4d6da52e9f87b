using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Export;
using Lorrolor.Logging;
using Lorrolor.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Lorrolor.Components.AccountBalance
{
	public partial class AccountBalanceMainTreeGridViewModel : BizLogic
	{
		/// <summary>
		/// Runs the compose search on the calling thread. The closure carries the arguments through
		/// to the dispatcher callback.
		/// </summary>
		private void QueryComposeData(ComposeFullInfo composeInfo, AccountBook[] accountBooks)
		{
			new ComposeSearchClosure { composeInfo = composeInfo, accountBooks = accountBooks, owner = this }.Search();
		}

		private void SaveExcel(string fileName)
		{
			new ExportFileClosure { fileName = fileName, owner = this }.ExportFile();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsNotExcludedOption(SelectItem obj)
		{
			// Data is compared as text with ordinal, case-sensitive Equals. A null Data throws
			// here.
			return !obj.Data.ToString().Equals(StringTable.Get(2758)) && !obj.Data.ToString().Equals(StringTable.Get(2790));
		}

		/// <summary>
		/// Each of these predicates matches an item whose Data text equals exactly one string-table
		/// entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFirstOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(2704));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSecondOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(2736));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsThirdOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3178));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFourthOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3216));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFifthOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3268));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSixthOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3316));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsSeventhOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3372));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsEighthOption(SelectItem p)
		{
			return p.Data.ToString().Equals(StringTable.Get(3424));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool HasAccountElementDir(AccountBalanceTreeGridViewModel u)
		{
			// Null or empty counts as no direction. A whitespace-only value still counts as
			// present.
			return !string.IsNullOrEmpty(u.Nc_Accountelement_Dir);
		}

		private sealed class ComposeSearchClosure
		{
			public ComposeFullInfo composeInfo;

			public AccountBook[] accountBooks;

			public AccountBalanceMainTreeGridViewModel owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Search()
			{
				try
				{
					owner.accountBalanceDictionary[StringTable.Get(2406)] = composeInfo.compose_code;
					// Book ids are joined in array order, and an empty array yields an empty
					// string. A null array throws inside the try and ends as a warning toast.
					owner.accountBalanceDictionary[StringTable.Get(1506)] = string.Join(StringTable.Get(226), accountBooks.Select(GetBookId).ToArray());
					// The entry under this key is dropped so it does not travel with the
					// dictionary into the compose search.
					if (owner.accountBalanceDictionary.ContainsKey(StringTable.Get(3906)))
					{
						owner.accountBalanceDictionary.Remove(StringTable.Get(3906));
					}
					owner.OriginalTreeGridItems = owner.service.Search_Account_BalanceForCompose(owner.accountBalanceDictionary, composeInfo, accountBooks);
					// BeginInvoke returns at once, so the finally block closes the busy state
					// before RefreshGrid may have run.
					Resolver.Default.Resolve<IDispatcher>().BeginInvoke(new Action(RefreshGrid));
				}
				catch (Exception ex)
				{
					// Failures are logged and toasted, not rethrown. If the service call threw,
					// OriginalTreeGridItems keeps its previous value.
					Log.Default.Error(StringTable.Get(4984), ex);
					owner.ShowToast(string.Format(StringTable.Get(5018), ex.Message), ToastMode.Warn, 2000);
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
				// Clearing first keeps repeated searches from stacking rows. Only childless rows
				// go into the compose grid.
				owner.treeGridViewModelCompose.Clear();
				owner.treeGridViewModelCompose.IsCompose = owner.IsCompose;
				owner.treeGridViewModelCompose.AddRange(owner.OriginalTreeGridItems.Where(IsLeaf));
				owner.SetAccountLevel();
				owner.SetRowVisibility();
				owner.SetAccountNumber();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static bool IsLeaf(AccountBalanceTreeGridViewModel u)
			{
				return u.Children.Count == 0;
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
				SelectItem item = itemListScope.itemList.FirstOrDefault(delegate(SelectItem f)
				{
					return f.Data.ToString().Equals(p);
				});
				if (item != null)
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
				return u.Value.Split(new char[]
				{
					'|'
				}).Contains(s);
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
				// Month text has no leading zero: month 3 gives "3", so an item valued "03" does
				// not match.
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

		private sealed partial class ExportFileClosure
		{
			public string fileName;

			public AccountBalanceMainTreeGridViewModel owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ExportFile()
			{
				ExportHelper.ExportSingleExcelInvoke(fileName, new Func<string, string, bool>(ExportTo));
			}

			/// <summary>
			/// Always reports success. ExportExcel shows its own write failures instead of throwing
			/// them.
			/// </summary>
			private bool ExportTo(string path, string name)
			{
				owner.ExportExcel(System.IO.Path.Combine(path, name));
				return true;
			}
		}
	}
}
