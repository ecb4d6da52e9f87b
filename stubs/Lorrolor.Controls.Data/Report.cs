// Stand-in for the Lorrolor platform: the report metadata of Lorrolor.Controls.Report.
using System.Collections.Generic;

namespace Lorrolor.Controls.Report
{
    /// <summary>A report's data service groups, data services and the ranges they fill.</summary>
    public class LorrolorReportMetaData
    {
        public List<DataServiceGroup> DataServiceGroups { get; set; } = new List<DataServiceGroup>();

        public List<DataService> DataServices { get; set; } = new List<DataService>();

        public List<RangeElement> RangeElements { get; set; } = new List<RangeElement>();
    }

    public class DataServiceGroup
    {
        public string Name { get; set; }

        public List<DataServiceMap> DataServiceMaps { get; set; } = new List<DataServiceMap>();
    }

    public class DataServiceMap
    {
        public string DataServiceMapName { get; set; }

        public string MetaDataServerId { get; set; }
    }

    public class DataService
    {
        public string Name { get; set; }

        public string ServiceName { get; set; }
    }

    public class RangeElement
    {
        public string DataServiceGroup { get; set; }

        public List<DataElement> Elements { get; set; } = new List<DataElement>();

        public int Row { get; set; }

        public int RowSpan { get; set; }

        public int Column { get; set; }

        public int ColumnSpan { get; set; }
    }

    /// <summary>A data item key (lower case) and the 1-based column it fills.</summary>
    public class DataElement
    {
        public string DataItemKey { get; set; }

        public int Column { get; set; }
    }
}

namespace Lorrolor.Controls.Report.Internals
{
    /// <summary>The cells a data range fills.</summary>
    public class GroupRange
    {
        public int row { get; set; }

        public int row_span { get; set; }

        public int column { get; set; }

        public int column_span { get; set; }
    }

    /// <summary>An empty row to insert before or after the data row whose Column holds MatchValue.</summary>
    public class InsertRowModel
    {
        public int Column { get; set; }

        public string MatchValue { get; set; }

        public bool InsertBefore { get; set; }
    }
}
