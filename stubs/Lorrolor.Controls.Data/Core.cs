// Stand-in for the Lorrolor platform: the core services (service resolver, dispatcher, dialogs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Lorrolor.Core
{
    /// <summary>Host services by type: the host registers them, the module resolves them (default when none is registered).</summary>
    public class Resolver
    {
        private readonly ConcurrentDictionary<Type, object> instances = new ConcurrentDictionary<Type, object>();

        public static Resolver Default { get; } = new Resolver();

        public void Register<T>(T instance)
        {
            instances[typeof(T)] = instance;
        }

        public T Resolve<T>()
        {
            return instances.TryGetValue(typeof(T), out object instance) ? (T)instance : default(T);
        }
    }

    public enum DispatcherPriority
    {
        Render,
        Normal
    }

    public enum ResizeMode
    {
        NoResize,
        CanMinimize
    }

    public enum WindowState
    {
        Normal,
        Maximized
    }

    public enum SizeToContent
    {
        Manual
    }

    public interface IDispatcher
    {
        object Invoke(Delegate method, params object[] args);

        void BeginInvoke(Delegate method, params object[] args);

        void BeginInvoke(DispatcherPriority priority, Delegate method, params object[] args);
    }

    public interface IDialog
    {
        object DataContext { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double MinWidth { get; set; }

        double MinHeight { get; set; }

        double MaxWidth { get; set; }

        double MaxHeight { get; set; }

        ResizeMode ResizeMode { get; set; }

        WindowState WindowState { get; set; }

        SizeToContent SizeToContent { get; set; }

        string Title { get; set; }

        object Plugin { get; set; }

        bool? ShowDialog();

        void Close();
    }

    public interface IDialogManager
    {
        /// <summary>A dialog whose content is the view named by the [Dialog] TypeName of the DataContext set on it.</summary>
        IDialog CreateOrOpenDialog(string code);

        /// <summary>A dialog whose content is a new <paramref name="typeName"/> ("Full.Type.Name,Assembly") and whose DataContext is the parameters.</summary>
        IDialog CreateOrOpenDialog(string code, string typeName, IDictionary<string, object> parameters);
    }

    /// <summary>Names the view ("Full.Type.Name,Assembly") that shows a dialog view model.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DialogAttribute : Attribute
    {
        public string TypeName { get; set; }

        public string Code { get; set; }
    }
}
