// Stand-in for Crystal Reports (CrystalDecisions.Shared): the export format the page asks for; ReportDocument loads the report file and exports its data as a plain PDF.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { PortableDocFormat = 5 }
}
