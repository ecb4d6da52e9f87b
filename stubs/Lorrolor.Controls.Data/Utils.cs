// Stand-in for the Lorrolor platform: the utilities (message box contract, collections, enum lists) of Lorrolor.Utils.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Lorrolor.Models;

namespace Lorrolor.Utils
{
    public enum MessageBoxButton
    {
        OK
    }

    public enum MessageBoxImage
    {
        None,
        Warning,
        Error
    }

    public enum MessageBoxResult
    {
        None,
        OK
    }

    /// <summary>The host's message box.</summary>
    public interface IMessageBox
    {
        MessageBoxResult Show(string message, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.OK);
    }

    /// <summary>An observable collection that adds many items with one Reset notification.</summary>
    public class HugeObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (T item in items)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }

    public static class TuplesHelper
    {
        /// <summary>Separator characters by index; the module reads only [160], the list separator ','.</summary>
        public static readonly string SplitChars = new string(',', 161);
    }

    public static class SelectItemHelper
    {
        /// <summary>One item per enum member, in declaration order: Text = [Description], Value = [DefaultValue], Data = the member name.</summary>
        public static List<SelectItem> ToSelectItem<TEnum>() where TEnum : struct, Enum
        {
            var items = new List<SelectItem>();
            foreach (FieldInfo field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
            {
                items.Add(new SelectItem
                {
                    Text = field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name,
                    Value = field.GetCustomAttribute<DefaultValueAttribute>()?.Value?.ToString(),
                    Data = field.Name,
                    IsEnabled = true
                });
            }
            return items;
        }

        public static ObservableCollection<SelectItem> ToSelectItemList(this IEnumerable<SelectItem> items)
        {
            return new ObservableCollection<SelectItem>(items);
        }
    }
}
