// Stand-in for the Lorrolor platform: the export helper of Lorrolor.Export (asks where to save, then lets the caller write the file).
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace Lorrolor.Export
{
    public static class ExportHelper
    {
        /// <summary>On the UI thread, asks where to save fileName (as .xls or .xlsx) and calls export(folder, file name with extension); false when cancelled.</summary>
        public static bool ExportSingleExcelInvoke(string fileName, Func<string, string, bool> export)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new SaveFileDialog
                {
                    FileName = fileName + ".xls",
                    DefaultExt = ".xls",
                    Filter = "Excel 97-2003 (*.xls)|*.xls|Excel (*.xlsx)|*.xlsx"
                };
                if (dialog.ShowDialog() != true)
                {
                    return false;
                }
                return export(Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName));
            });
        }
    }
}
