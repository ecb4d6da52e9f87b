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
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var app = new Application();
            var portfolios = new PortfolioProvider { SelectedAccountBooks = CacheReader.AccountBook.List(null).Take(1).ToArray() };
            Resolver.Default.Register<IDispatcher>(new WpfDispatcher());
            Resolver.Default.Register<IMessageBox>(new WpfMessageBox());
            Resolver.Default.Register<IDialogManager>(new DialogManager());
            Resolver.Default.Register<IPortfolioProvider>(portfolios);

            var module = new AccountBalanceModule();
            var window = new Window { Title = "科目余额表", Content = module, Width = 1280, Height = 800 };
            window.Loaded += delegate
            {
                var logic = (BizLogic)module.DataContext;
                logic.Open();
                logic.SelectPortfolios("AccountBook", portfolios.SelectedAccountBooks);
            };
            window.Closed += delegate { module.Close(); };
            app.Run(window);
        }
    }
}
