// Stand-in for the Lorrolor platform: the host's WPF services (dispatcher, message box, dialog manager) that a host registers with Resolver.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Lorrolor.Core;
using Lorrolor.Utils;

namespace Lorrolor.Host
{
    /// <summary>IDispatcher over the WPF application's dispatcher.</summary>
    public class WpfDispatcher : IDispatcher
    {
        private static Dispatcher Dispatcher
        {
            get { return Application.Current.Dispatcher; }
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return Dispatcher.Invoke(method, args);
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            Dispatcher.BeginInvoke(method, args);
        }

        public void BeginInvoke(Core.DispatcherPriority priority, Delegate method, params object[] args)
        {
            var wpfPriority = priority == Core.DispatcherPriority.Render
                ? System.Windows.Threading.DispatcherPriority.Render
                : System.Windows.Threading.DispatcherPriority.Normal;
            Dispatcher.BeginInvoke(method, wpfPriority, args);
        }
    }

    /// <summary>IMessageBox over System.Windows.MessageBox, shown on the UI thread.</summary>
    public class WpfMessageBox : IMessageBox
    {
        public Utils.MessageBoxResult Show(string message, string caption, Utils.MessageBoxButton button = Utils.MessageBoxButton.OK,
            Utils.MessageBoxImage icon = Utils.MessageBoxImage.None, Utils.MessageBoxResult defaultResult = Utils.MessageBoxResult.OK)
        {
            var image = icon == Utils.MessageBoxImage.Warning ? System.Windows.MessageBoxImage.Warning
                : icon == Utils.MessageBoxImage.Error ? System.Windows.MessageBoxImage.Error : System.Windows.MessageBoxImage.None;
            // The button and defaultResult arguments are ignored, unlike WPF's MessageBox.Show,
            // which shows the buttons and default it is given. This stub always passes OK for
            // both, and only Warning and Error are carried over as icons, so every other icon
            // shows none. The WPF result maps OK to OK and anything else to None.
            System.Windows.MessageBoxResult result = Application.Current.Dispatcher.Invoke(() =>
                System.Windows.MessageBox.Show(message, caption, System.Windows.MessageBoxButton.OK, image, System.Windows.MessageBoxResult.OK));
            return result == System.Windows.MessageBoxResult.OK ? Utils.MessageBoxResult.OK : Utils.MessageBoxResult.None;
        }
    }

    /// <summary>Dialogs as WPF windows; a dialog's content is the view named by a [Dialog] TypeName or by the typeName argument.</summary>
    public class DialogManager : IDialogManager
    {
        public IDialog CreateOrOpenDialog(string code)
        {
            return new WindowDialog(true);
        }

        public IDialog CreateOrOpenDialog(string code, string typeName, IDictionary<string, object> parameters)
        {
            var dialog = new WindowDialog(false);
            dialog.DataContext = parameters;
            dialog.SetView(typeName);
            return dialog;
        }

        private sealed class WindowDialog : IDialog
        {
            private readonly Window window;
            private readonly bool viewFromDataContext;

            public WindowDialog(bool viewFromDataContext)
            {
                this.viewFromDataContext = viewFromDataContext;
                window = new Window { WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false };
                Window main = Application.Current?.MainWindow;
                if (main != null && main.IsVisible)
                {
                    window.Owner = main;
                }
            }

            public object DataContext
            {
                get { return window.DataContext; }
                set
                {
                    window.DataContext = value;
                    if (viewFromDataContext)
                    {
                        SetView(value?.GetType().GetCustomAttribute<DialogAttribute>()?.TypeName);
                    }
                }
            }

            public double Width
            {
                get { return window.Width; }
                set { window.Width = value; }
            }

            public double Height
            {
                get { return window.Height; }
                set { window.Height = value; }
            }

            public double MinWidth
            {
                get { return window.MinWidth; }
                set { window.MinWidth = value; }
            }

            public double MinHeight
            {
                get { return window.MinHeight; }
                set { window.MinHeight = value; }
            }

            public double MaxWidth
            {
                get { return window.MaxWidth; }
                set { window.MaxWidth = value; }
            }

            public double MaxHeight
            {
                get { return window.MaxHeight; }
                set { window.MaxHeight = value; }
            }

            public Core.ResizeMode ResizeMode
            {
                get { return window.ResizeMode == System.Windows.ResizeMode.NoResize ? Core.ResizeMode.NoResize : Core.ResizeMode.CanMinimize; }
                set { window.ResizeMode = value == Core.ResizeMode.NoResize ? System.Windows.ResizeMode.NoResize : System.Windows.ResizeMode.CanMinimize; }
            }

            public Core.WindowState WindowState
            {
                get { return window.WindowState == System.Windows.WindowState.Maximized ? Core.WindowState.Maximized : Core.WindowState.Normal; }
                set { window.WindowState = value == Core.WindowState.Maximized ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal; }
            }

            public Core.SizeToContent SizeToContent
            {
                get { return Core.SizeToContent.Manual; }
                // The value set here is ignored and the getter always answers Manual. A WPF Window
                // set to Width, Height or WidthAndHeight would instead size itself to its content.
                set { window.SizeToContent = System.Windows.SizeToContent.Manual; }
            }

            public string Title
            {
                get { return window.Title; }
                set { window.Title = value; }
            }

            public object Plugin { get; set; }

            public bool? ShowDialog()
            {
                return window.ShowDialog();
            }

            public void Close()
            {
                window.Close();
            }

            /// <summary>Shows a new instance of the view named "Full.Type.Name,Assembly".</summary>
            public void SetView(string typeName)
            {
                Type viewType = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
                window.Content = viewType == null ? null : Activator.CreateInstance(viewType);
            }
        }
    }
}
