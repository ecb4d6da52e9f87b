// Stand-in for the Lorrolor platform: the portfolio (book and compose scheme) selection of Lorrolor.Controls.Business.
using Lorrolor.Models;

namespace Lorrolor.Controls.Business
{
    public enum SearchLogic
    {
        Union
    }

    public static class FloatWindowNames
    {
        public const string FilterPanel = "FilterPanel";
    }

    /// <summary>The books or compose scheme the user selected in the host.</summary>
    public interface IPortfolioProvider
    {
        object GetSelectedComposeInfo(string moduleCode, string floatWindow);

        AccountBook[] GetSelectedAccountBookInfos(string moduleCode, string floatWindow, SearchLogic logic);
    }

    /// <summary>A provider that answers what the host set on it.</summary>
    public class PortfolioProvider : IPortfolioProvider
    {
        public AccountBook[] SelectedAccountBooks { get; set; }

        public ComposeFullInfo SelectedComposeInfo { get; set; }

        public object GetSelectedComposeInfo(string moduleCode, string floatWindow)
        {
            return SelectedComposeInfo;
        }

        public AccountBook[] GetSelectedAccountBookInfos(string moduleCode, string floatWindow, SearchLogic logic)
        {
            return SelectedAccountBooks ?? new AccountBook[0];
        }
    }
}
