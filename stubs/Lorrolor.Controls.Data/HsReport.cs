// Stand-in for the Lorrolor platform: the rendered rows and cells of the report renderer (Lorrolor.HsReport).
namespace Lorrolor.HsReport
{
    public interface IRow
    {
        object ChildContext { get; }
    }

    public interface ICellCollection
    {
        System.Windows.Thickness BorderThickness { get; set; }
    }
}
