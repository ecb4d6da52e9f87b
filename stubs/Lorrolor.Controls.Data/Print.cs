// Stand-in for the Lorrolor platform: the print designer, its preview and its Excel output (Lorrolor.Print, Lorrolor.Print.Core).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Lorrolor.Office.Excel;
using Lorrolor.Print.Core;

namespace Lorrolor.Print.Core
{
    public enum THorizontalAlign
    {
        left,
        center,
        right
    }

    /// <summary>A print job over a designer; Preview opens the print preview in a window.</summary>
    public class CustomPrint
    {
        public CustomPrint(PrintDesigner designer)
        {
            Designer = designer;
        }

        public PrintDesigner Designer { get; }

        public void Preview(int mode)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var preview = new PrintPreview();
                var window = new Window { Title = "打印预览", Content = preview, WindowState = System.Windows.WindowState.Maximized };
                preview.SetPrintDesigner(Designer);
                window.ShowDialog();
            });
        }
    }
}

namespace Lorrolor.Print
{
    public class PrintBorderThickness
    {
        public PrintBorderThickness(double uniform)
            : this(uniform, uniform, uniform, uniform)
        {
        }

        public PrintBorderThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }

        public double Top { get; }

        public double Right { get; }

        public double Bottom { get; }
    }

    /// <summary>A cell of the print table, 0-based Row and Column.</summary>
    public class PrintDataGrid
    {
        public int Row { get; set; }

        public int Column { get; set; }

        public int RowSpan { get; set; } = 1;

        public int ColumnSpan { get; set; } = 1;

        public object Content { get; set; }

        public PrintBorderThickness BorderThickness { get; set; } = new PrintBorderThickness(1);

        public double FontSize { get; set; }

        public System.Drawing.Color Background { get; set; }

        public bool RowAutoSetHeight { get; set; }

        public bool IsNewLine { get; set; }

        public THorizontalAlign Horizontal { get; set; } = THorizontalAlign.center;
    }

    public class PrintRowDefination
    {
        public PrintRowDefination(int row, double height)
        {
            Row = row;
            Height = height;
        }

        public int Row { get; }

        public double Height { get; }
    }

    public class PrintColumnDefination
    {
        public PrintColumnDefination(int column, double width)
        {
            Column = column;
            Width = width;
        }

        public int Column { get; }

        public double Width { get; }
    }

    /// <summary>The print table: title cells, header cells, data cells and the row and column sizes.</summary>
    public class PrintDataTable
    {
        public List<PrintDataGrid> PriHeaderDatas { get; set; } = new List<PrintDataGrid>();

        public List<PrintDataGrid> Headers { get; set; } = new List<PrintDataGrid>();

        public List<PrintDataGrid> Data { get; set; } = new List<PrintDataGrid>();

        public List<PrintColumnDefination> ColumnDefinations { get; set; } = new List<PrintColumnDefination>();

        public List<PrintRowDefination> RowDefinations { get; set; } = new List<PrintRowDefination>();

        internal IEnumerable<PrintDataGrid> AllCells
        {
            get { return (PriHeaderDatas ?? new List<PrintDataGrid>()).Concat(Headers ?? new List<PrintDataGrid>()).Concat(Data ?? new List<PrintDataGrid>()); }
        }
    }

    public class PrintDesigner
    {
        public PrintDesigner(PrintDataTable table)
        {
            Data = table;
        }

        /// <summary>The PrintDataTable to print.</summary>
        public object Data { get; set; }

        /// <summary>Gives the table to print when set (instead of Data).</summary>
        public Func<object> DataQueryDelegate { get; set; }
    }

    /// <summary>Shows a designer's table as a grid of text cells, with a button that prints it.</summary>
    public class PrintPreview : UserControl
    {
        private readonly Grid table = new Grid { Margin = new Thickness(16), HorizontalAlignment = HorizontalAlignment.Left };

        public PrintPreview()
        {
            var print = new Button { Content = "打印", Margin = new Thickness(4), Padding = new Thickness(12, 2, 12, 2), HorizontalAlignment = HorizontalAlignment.Left };
            print.Click += (sender, e) =>
            {
                var dialog = new PrintDialog();
                if (dialog.ShowDialog() == true)
                {
                    dialog.PrintVisual(table, "打印");
                }
            };
            var panel = new DockPanel();
            DockPanel.SetDock(print, Dock.Top);
            panel.Children.Add(print);
            panel.Children.Add(new ScrollViewer { Content = table, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Background = Brushes.White });
            Content = panel;
            Loaded += (sender, e) => LoadComplete?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler LoadComplete;

        public void SetPrintDesigner(PrintDesigner designer)
        {
            table.Children.Clear();
            table.RowDefinitions.Clear();
            table.ColumnDefinitions.Clear();
            var data = (designer.DataQueryDelegate?.Invoke() ?? designer.Data) as PrintDataTable;
            if (data == null)
            {
                return;
            }
            List<PrintDataGrid> cells = data.AllCells.ToList();
            int rows = cells.Select(c => c.Row + Math.Max(1, c.RowSpan)).DefaultIfEmpty(0).Max();
            int columns = cells.Select(c => c.Column + Math.Max(1, c.ColumnSpan)).DefaultIfEmpty(0).Max();
            for (int i = 0; i < rows; i++)
            {
                table.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            for (int i = 0; i < columns; i++)
            {
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
            foreach (PrintDataGrid cell in cells)
            {
                PrintBorderThickness border = cell.BorderThickness ?? new PrintBorderThickness(1);
                var text = new TextBlock
                {
                    Text = Convert.ToString(cell.Content),
                    Margin = new Thickness(4, 2, 4, 2),
                    TextWrapping = TextWrapping.Wrap,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = cell.Horizontal == THorizontalAlign.left ? TextAlignment.Left
                        : cell.Horizontal == THorizontalAlign.right ? TextAlignment.Right : TextAlignment.Center
                };
                if (cell.FontSize > 0)
                {
                    text.FontSize = cell.FontSize;
                }
                var box = new Border
                {
                    Child = text,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(border.Left, border.Top, border.Right, border.Bottom)
                };
                if (cell.Background.A > 0)
                {
                    box.Background = new SolidColorBrush(Color.FromArgb(cell.Background.A, cell.Background.R, cell.Background.G, cell.Background.B));
                }
                Grid.SetRow(box, cell.Row);
                Grid.SetColumn(box, cell.Column);
                Grid.SetRowSpan(box, Math.Max(1, cell.RowSpan));
                Grid.SetColumnSpan(box, Math.Max(1, cell.ColumnSpan));
                table.Children.Add(box);
            }
        }
    }

    /// <summary>Writes a print table to an Excel file.</summary>
    public class ExcelHelper
    {
        /// <summary>Writes the table's cells (with their spans merged) to a new .xls in the temporary folder and returns its path; the numbers and the flag are not used.</summary>
        public string ExportExcel(int first, int second, int third, PrintDataTable printDataTable, bool flag)
        {
            List<PrintDataGrid> cells = printDataTable.AllCells.ToList();
            int rows = cells.Select(c => c.Row + Math.Max(1, c.RowSpan)).DefaultIfEmpty(0).Max();
            int columns = cells.Select(c => c.Column + Math.Max(1, c.ColumnSpan)).DefaultIfEmpty(0).Max();
            var data = new DataTable();
            for (int i = 0; i < columns; i++)
            {
                data.Columns.Add("C" + i, typeof(string));
            }
            for (int i = 0; i < rows; i++)
            {
                data.Rows.Add(data.NewRow());
            }
            var source = new SheetDataSource { SheetName = "Sheet1", AutoColumnWidth = true, Data = data };
            foreach (PrintDataGrid cell in cells)
            {
                data.Rows[cell.Row][cell.Column] = Convert.ToString(cell.Content);
                if (cell.RowSpan > 1 || cell.ColumnSpan > 1)
                {
                    source.MergePoints.Add(new MergePoint(cell.Row + 1, cell.Column + 1, cell.Row + Math.Max(1, cell.RowSpan), cell.Column + Math.Max(1, cell.ColumnSpan)));
                }
                if (cell.Background.A > 0)
                {
                    source.DataStyles.Add(new DataStyle
                    {
                        RowIndex = cell.Row,
                        ColumnIndex = cell.Column,
                        CellStyle = new CellStyle
                        {
                            HorizontalAlignment = Horizontal.Center,
                            VerticalAlignment = Vertical.Center,
                            Background = string.Format("#{0:X2}{1:X2}{2:X2}", cell.Background.R, cell.Background.G, cell.Background.B)
                        }
                    });
                }
            }
            string fileName = Path.Combine(Path.GetTempPath(), "print_" + Guid.NewGuid().ToString("N") + ".xls");
            Office.Excel.ExcelHelper.WriterExcel(source, fileName);
            return fileName;
        }
    }
}
