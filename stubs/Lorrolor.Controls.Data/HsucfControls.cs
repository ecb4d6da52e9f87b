// Stand-in for the Lorrolor platform: the query-bar control logics of HSUCF.WPF.Controls (a view shows them with data templates).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Lorrolor.Controls.Data;
using Lorrolor.Models;

namespace HSUCF.WPF.Controls
{
    public enum EnumSelectionModel
    {
        Single,
        Multiple
    }

    public class LorrolorRangeDatePickerLogic : NotifyPropertyChangedBase
    {
        private string labelContent;
        private DateTime startDate;
        private DateTime endDate;

        public string LabelContent
        {
            get { return labelContent; }
            set
            {
                labelContent = value;
                OnPropertyChanged(nameof(LabelContent));
            }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }
    }

    public class LorrolorActionButtonLogic : NotifyPropertyChangedBase
    {
        private string buttonName;
        private ICommand clickCommand;

        public string ButtonName
        {
            get { return buttonName; }
            set
            {
                buttonName = value;
                OnPropertyChanged(nameof(ButtonName));
            }
        }

        public ICommand ClickCommand
        {
            get { return clickCommand; }
            set
            {
                clickCommand = value;
                OnPropertyChanged(nameof(ClickCommand));
            }
        }
    }

    /// <summary>Raises OnPropertyValueChanged(logic, value) when the logic's checked items change.</summary>
    public class ControlParam
    {
        public event Action<object, object> OnPropertyValueChanged;

        internal void RaisePropertyValueChanged(object sender, object value)
        {
            OnPropertyValueChanged?.Invoke(sender, value);
        }
    }

    /// <summary>
    /// A (multi-)select box over SelectItems. CheckedItems follows the items' IsChecked both ways:
    /// setting it ticks those items, ticking an item sets it anew; each change raises ControlParam.OnPropertyValueChanged.
    /// </summary>
    public class LorrolorComboBoxLogic : NotifyPropertyChangedBase
    {
        private string labelContent;
        private object itemsSource;
        private List<SelectItem> checkedItems = new List<SelectItem>();
        private bool syncing;

        public string LabelContent
        {
            get { return labelContent; }
            set
            {
                labelContent = value;
                OnPropertyChanged(nameof(LabelContent));
            }
        }

        public EnumSelectionModel SelectionModel { get; set; }

        public string DisplayName { get; set; }

        public string DisplayColumnNames { get; set; }

        public ControlParam ControlParam { get; } = new ControlParam();

        public object ItemsSource
        {
            get { return itemsSource; }
            set
            {
                foreach (SelectItem item in Items)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                }
                itemsSource = value;
                foreach (SelectItem item in Items)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                }
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        public List<SelectItem> CheckedItems
        {
            get { return checkedItems; }
            set
            {
                checkedItems = value ?? new List<SelectItem>();
                syncing = true;
                try
                {
                    foreach (SelectItem item in Items)
                    {
                        item.IsChecked = checkedItems.Contains(item);
                    }
                }
                finally
                {
                    syncing = false;
                }
                OnPropertyChanged(nameof(CheckedItems));
                ControlParam.RaisePropertyValueChanged(this, checkedItems);
            }
        }

        private IEnumerable<SelectItem> Items
        {
            get { return (itemsSource as IEnumerable<SelectItem>) ?? Enumerable.Empty<SelectItem>(); }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!syncing && e.PropertyName == nameof(SelectItem.IsChecked))
            {
                CheckedItems = Items.Where(item => item.IsChecked).ToList();
            }
        }
    }
}
