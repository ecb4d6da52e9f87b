// Stand-in for the Lorrolor platform: namespaces the module imports but uses none of the members of.
namespace Lorrolor.Controls.VisualTreeGrid.ViewModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lorrolor.Controls.Business.ViewModel.FinanceAccount
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lorrolor.Models.AccountSchemeMetadataModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lorrolor.Models.FinanceAccount
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lorrolor.Controls.Win
{
    internal static class NamespaceMarker
    {
    }
}

namespace TORREBEX.WPF.Controls
{
    internal static class NamespaceMarker
    {
    }
}
