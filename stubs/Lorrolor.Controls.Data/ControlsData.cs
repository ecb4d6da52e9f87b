// Stand-in for the Lorrolor platform: the view-model bases (BizLogic, DialogViewModel) and the tree grid's view models of Lorrolor.Controls.Data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Lorrolor.Core;
using Lorrolor.Logging;
using Lorrolor.Utils;

namespace Lorrolor.Controls.Data
{
    public enum ToastMode
    {
        Error,
        Info,
        Success,
        Warn
    }

    public enum QueryMode
    {
        View,
        Execute
    }

    /// <summary>The platform module a view model belongs to.</summary>
    public class ModuleInfo
    {
        public string Code { get; set; }
    }

    /// <summary>Base of the module's view models: busy state, toasts and errors, and the hooks the host raises.</summary>
    public class BizLogic : NotifyPropertyChangedBase
    {
        private int busyCount;

        public BizLogic()
        {
            Module = new ModuleInfo { Code = GetType().FullName };
        }

        public ModuleInfo Module { get; set; }

        /// <summary>The portfolio mode of compose schemes (several books); the host passes it to ChangePortfolioMode.</summary>
        public string IsComposeMode
        {
            get { return "Compose"; }
        }

        public string FileName { get; set; }

        public QueryMode QueryMode { get; set; } = QueryMode.View;

        public bool IsBusy
        {
            get { return Volatile.Read(ref busyCount) > 0; }
        }

        public void ShowBusy(string message = "", bool isShowMask = true)
        {
            Interlocked.Increment(ref busyCount);
            OnPropertyChanged(nameof(IsBusy));
        }

        public void CloseBusy()
        {
            int count;
            do
            {
                count = Volatile.Read(ref busyCount);
                if (count == 0)
                {
                    return;
                }
            }
            while (Interlocked.CompareExchange(ref busyCount, count - 1, count) != count);
            OnPropertyChanged(nameof(IsBusy));
        }

        public void CloseAllBusy()
        {
            Interlocked.Exchange(ref busyCount, 0);
            OnPropertyChanged(nameof(IsBusy));
        }

        public void ShowToast(string message, ToastMode mode, int duration)
        {
            Log.Default.Info("[" + mode + "] " + message);
        }

        public void ShowException(Exception ex)
        {
            Log.Default.Error(ex.Message, ex);
            Resolver.Default.Resolve<IMessageBox>()?.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>Called by the host once the module is open.</summary>
        public void Open()
        {
            OnOpened();
        }

        /// <summary>Called by the host when the user switches between single books and compose schemes.</summary>
        public void ChangePortfolioMode(string portfolioMode)
        {
            OnPortfolioModeChanged(portfolioMode);
        }

        /// <summary>Called by the host when the user selects books or a compose scheme.</summary>
        public void SelectPortfolios(string portfolioMode, object[] items)
        {
            OnSelectedPortfoliosChanged(portfolioMode, items);
        }

        public virtual void ExportExcel(string FileName = "")
        {
            Log.Default.Info(GetType().FullName + " has no Excel export.");
        }

        protected virtual void OnOpened()
        {
        }

        /// <summary>Hook: the module reads the new mode; the platform itself keeps nothing.</summary>
        protected virtual void OnPortfolioModeChanged(string portfolioMode)
        {
        }

        /// <summary>Hook: the module asks the portfolio provider for what was selected.</summary>
        protected virtual void OnSelectedPortfoliosChanged(string portfolioMode, object[] items)
        {
        }
    }

    public class DialogViewModel : BizLogic
    {
    }

    public enum TreeGridOrderStrategy
    {
        FullShadowCopy,
        ValueFirst
    }

    public enum ParentNodeOrderByMode
    {
        None,
        ByName
    }

    public enum TreeGridRefreshMode
    {
        All
    }

    /// <summary>
    /// A tree built upwards from its leaves through GroupSelector (an item's parent, null for a root).
    /// VisibleItems holds the rows in pre-order whose ancestors are all expanded and that Filter accepts
    /// (a rejected row hides its subtree). Nodes start collapsed. Siblings keep their first-encounter order
    /// whatever OrderStrategy says; with ParentNodeOrderByMode.ByName the sibling parent nodes come first, ordered by
    /// the name their row shows (ordinal), and the leaves follow in their order.
    /// </summary>
    public class TreeGridViewModel : NotifyPropertyChangedBase
    {
        private readonly Dictionary<object, Node> nodes = new Dictionary<object, Node>(ReferenceEqualityComparer.Instance);
        private readonly List<Node> roots = new List<Node>();
        private ObservableCollection<object> visibleItems = new ObservableCollection<object>();
        private object selectedItem;

        public Func<object, object> GroupSelector { get; set; }

        public Func<object, bool> Filter { get; set; }

        public TreeGridOrderStrategy OrderStrategy { get; set; }

        public ParentNodeOrderByMode ParentNodeOrderByMode { get; set; }

        public ObservableCollection<object> VisibleItems
        {
            get { return visibleItems; }
        }

        /// <summary>The selected row; selecting a row expands its ancestors so that it shows.</summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (!Equals(selectedItem, value))
                {
                    selectedItem = value;
                    if (value != null && nodes.TryGetValue(value, out Node node) && node.Parent != null)
                    {
                        for (Node parent = node.Parent; parent != null; parent = parent.Parent)
                        {
                            parent.IsExpanded = true;
                        }
                        RebuildVisibleItems();
                    }
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>Depth of the deepest node (roots are at 0); 0 when empty.</summary>
        protected int DeepestLevel
        {
            get { return nodes.Count == 0 ? 0 : nodes.Values.Max(n => n.Depth); }
        }

        /// <summary>Adds the leaves and every ancestor GroupSelector reaches from them.</summary>
        public void AddRange(IEnumerable items)
        {
            foreach (object item in items)
            {
                if (item == null || nodes.ContainsKey(item))
                {
                    continue;
                }
                var chain = new List<object>();
                Node attachTo = null;
                for (object current = item; current != null; current = GroupSelector?.Invoke(current))
                {
                    if (nodes.TryGetValue(current, out attachTo) || chain.Contains(current))
                    {
                        break;
                    }
                    chain.Add(current);
                }
                for (int i = chain.Count - 1; i >= 0; i--)
                {
                    var node = new Node { Item = chain[i], Parent = attachTo, Depth = attachTo == null ? 0 : attachTo.Depth + 1 };
                    (attachTo == null ? roots : attachTo.Children).Add(node);
                    nodes.Add(node.Item, node);
                    attachTo = node;
                }
            }
            RebuildVisibleItems();
        }

        public void Clear()
        {
            nodes.Clear();
            roots.Clear();
            SelectedItem = null;
            RebuildVisibleItems();
        }

        /// <summary>Expands (true) or collapses (false) the given nodes.</summary>
        public void SetExpandStatus(IDictionary<object, bool> expandStatus)
        {
            foreach (KeyValuePair<object, bool> entry in expandStatus)
            {
                if (entry.Key != null && nodes.TryGetValue(entry.Key, out Node node))
                {
                    node.IsExpanded = entry.Value;
                }
            }
            RebuildVisibleItems();
        }

        protected void ExpandToDepth(int level)
        {
            foreach (Node node in nodes.Values)
            {
                node.IsExpanded = node.Depth < level;
            }
            RebuildVisibleItems();
        }

        protected void RebuildVisibleItems()
        {
            var rows = new List<object>();
            AddVisible(roots, rows);
            visibleItems = new ObservableCollection<object>(rows);
            OnPropertyChanged(nameof(VisibleItems));
        }

        private void AddVisible(List<Node> level, List<object> rows)
        {
            IEnumerable<Node> ordered = ParentNodeOrderByMode != ParentNodeOrderByMode.ByName ? level
                : level.Where(n => n.Children.Count > 0).OrderBy(n => NameOf(n.Item), StringComparer.Ordinal)
                    .Concat(level.Where(n => n.Children.Count == 0));
            foreach (Node node in ordered)
            {
                if (Filter != null && !Filter(node.Item))
                {
                    continue;
                }
                rows.Add(node.Item);
                if (node.IsExpanded)
                {
                    AddVisible(node.Children, rows);
                }
            }
        }

        /// <summary>The name a row shows: its first string property whose name ends in Name.</summary>
        private static string NameOf(object item)
        {
            var property = item.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(string) && p.Name.EndsWith("Name", StringComparison.Ordinal));
            return property == null ? item.ToString() : (string)property.GetValue(item) ?? "";
        }

        private sealed class Node
        {
            public object Item;

            public Node Parent;

            public int Depth;

            public bool IsExpanded;

            public readonly List<Node> Children = new List<Node>();
        }
    }

    public class TreeGridViewModelCompose : TreeGridViewModel
    {
        private bool isCompose;

        public bool IsCompose
        {
            get { return isCompose; }
            set
            {
                if (isCompose != value)
                {
                    isCompose = value;
                    OnPropertyChanged(nameof(IsCompose));
                }
            }
        }

        /// <summary>Depth of the deepest node (roots are at 0); 0 when empty.</summary>
        public int MaxLevel
        {
            get { return DeepestLevel; }
        }

        /// <summary>Re-applies Filter.</summary>
        public void Refresh(TreeGridRefreshMode mode)
        {
            RebuildVisibleItems();
        }

        /// <summary>Expands the nodes above depth <paramref name="level"/> and collapses the others, so rows down to that depth show.</summary>
        public void ExpandAllByLevel(int level)
        {
            ExpandToDepth(level);
        }
    }
}
