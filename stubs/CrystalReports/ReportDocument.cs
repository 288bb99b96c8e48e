// Stand-in for Crystal Reports (CrystalDecisions.CrystalReports.Engine): loads the report file, holding one of the engine's jobs until closed, and exports its data as a plain PDF.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        const int JobLimit = 75;
        static int openJobs;
        bool open;
        DataTable data;
        readonly List<object> parameters = new List<object>();

        public void Load(string filename)
        {
            if (!File.Exists(filename)) throw new FileNotFoundException("Invalid report file path.", filename);
            lock (typeof(ReportDocument))
            {
                if (openJobs >= JobLimit) throw new InvalidOperationException("The report engine's job limit of " + JobLimit + " open reports has been reached.");
                openJobs++;
                open = true;
            }
        }

        public void Close()
        {
            lock (typeof(ReportDocument))
                if (open) { openJobs--; open = false; }
        }

        public void Dispose() { Close(); }

        public void SetDataSource(DataTable dataTable) { data = dataTable; }

        /// <summary>
        /// Every argument is ignored here, whereas Crystal Reports applies this logon to the
        /// report's tables.
        /// </summary>
        public void SetDatabaseLogon(string user, string password, string server, string database, bool ignoreCase) { }

        /// <summary>
        /// The name is dropped and the values are kept in call order, then printed one per line
        /// above the data; Crystal Reports sets the named parameter.
        /// </summary>
        public void SetParameterValue(string name, object val) { parameters.Add(val); }

        /// <summary>
        /// Exports a text listing rather than the report's layout as Crystal Reports renders it:
        /// the parameters, a blank line, then each row's values joined by " | " in 150-character
        /// pieces.
        /// </summary>
        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            var lines = parameters.Select(p => Convert.ToString(p)).Concat(new[] { "" }).ToList();
            if (data != null)
                foreach (DataRow row in data.Rows)
                {
                    string s = string.Join(" | ", row.ItemArray.Select(v => Convert.ToString(v)));
                    do { lines.Add(s.Substring(0, Math.Min(s.Length, 150))); s = s.Substring(Math.Min(s.Length, 150)); } while (s.Length > 0);
                }
            response.Clear();
            response.ContentType = "application/pdf";
            response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") + "; filename=" + attachmentName + ".pdf");
            response.BinaryWrite(Pdf(lines));
            response.End();
        }

        static byte[] Pdf(List<string> lines)
        {
            const int perPage = 50;
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            var objs = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = new StringBuilder();
            for (int p = 0; p < pages; p++)
            {
                var c = new StringBuilder("BT /F1 8 Tf 10 TL 40 565 Td\n");
                foreach (string l in lines.Skip(p * perPage).Take(perPage))
                    c.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ")).Append(") '\n");
                c.Append("ET");
                kids.Append(objs.Count + 1).Append(" 0 R ");
                objs.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objs.Count + 2) + " 0 R >>");
                objs.Add("<< /Length " + c.Length + " >>\nstream\n" + c + "\nendstream");
            }
            objs[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var xref = new StringBuilder("xref\n0 " + (objs.Count + 1) + "\n0000000000 65535 f \n");
            for (int i = 0; i < objs.Count; i++)
            {
                xref.Append(pdf.Length.ToString("D10")).Append(" 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int start = pdf.Length;
            pdf.Append(xref).Append("trailer\n<< /Size " + (objs.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + start + "\n%%EOF\n");
            return Encoding.GetEncoding(1252).GetBytes(pdf.ToString());
        }
    }
}
