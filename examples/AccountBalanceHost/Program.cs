// The start: a minimal host doing the Lorrolor platform's part for the account balance module (runs on Windows).
using System;
using System.Linq;
using System.Windows;
using Lorrolor.Components.AccountBalance;
using Lorrolor.Controls.Business;
using Lorrolor.Controls.Data;
using Lorrolor.Core;
using Lorrolor.Data.Cache;
using Lorrolor.Host;
using Lorrolor.Utils;

namespace AccountBalanceHost
{
    /// <summary>
    /// Starts a bare WPF application, registers the dispatcher, message box, dialog manager and
    /// portfolio provider in the default resolver, then shows the account balance module in a
    /// window. The portfolio choice is worked out before the window opens but applied only in the
    /// Loaded handler, once the module's data context can be read; closing the window closes the
    /// module.
    /// </summary>
    public static class Program
    {
        /// <summary>Opens the module on the ledger's first book, or on the compose scheme whose code is the first argument.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var app = new Application();
            // With no argument the compose scheme stays null and the first cached account book is
            // used; Take(1) gives an empty array if the cache has no books.
            var portfolios = new PortfolioProvider
            {
                SelectedAccountBooks = CacheReader.AccountBook.List(null).Take(1).ToArray(),
                SelectedComposeInfo = args.Length > 0 ? CacheReader.ComposeInfo.Get(args[0]) : null,
            };
            Resolver.Default.Register<IDispatcher>(new WpfDispatcher());
            Resolver.Default.Register<IMessageBox>(new WpfMessageBox());
            Resolver.Default.Register<IDialogManager>(new DialogManager());
            Resolver.Default.Register<IPortfolioProvider>(portfolios);

            var module = new AccountBalanceModule();
            var window = new Window { Title = "科目余额表", Content = module, Width = 1280, Height = 800 };
            window.Loaded += delegate
            {
                // The cast expects the module's data context to be a BizLogic when Loaded fires,
                // and Open runs before any portfolio is selected.
                var logic = (BizLogic)module.DataContext;
                logic.Open();
                if (portfolios.SelectedComposeInfo == null)
                {
                    logic.SelectPortfolios("AccountBook", portfolios.SelectedAccountBooks);
                    return;
                }
                // IsComposeMode is passed both as the mode to switch to and as the selection key,
                // with the one compose scheme wrapped in an array.
                logic.ChangePortfolioMode(logic.IsComposeMode);
                logic.SelectPortfolios(logic.IsComposeMode, new object[] { portfolios.SelectedComposeInfo });
            };
            window.Closed += delegate { module.Close(); };
            app.Run(window);
        }
    }
}
