/*
 * Serves type-ahead look-ups as plain text. The kind parameter selects one or two master-table
 * queries, and each is bound with q as a code-prefix match and a name-substring match. At most ten
 * rows in total are written, one per line, and a blank q or a session with no depository gets an
 * empty response.
 */
using System.Configuration;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.SessionState;

// The edit form's look-ups (management/Lookup.ashx?kind=Searchdpid&q=IN3): one line per match,
// "box text|list text|hidden values...", from the masters; the signed-in depository's entries first.
public class LookupHandler : IHttpHandler, IRequiresSessionState
{
    /// <summary>
    /// Each query returns the code first and a display name second; any further columns are
    /// appended to the line as its hidden values.
    /// </summary>
    const string NsdlDps = "select nsdlbplist_bpid, NsdlBPList_Name, nsdlbplist_bpid from master_nsdlbplist where NsdlBPList_BPRole=1 and (nsdlbplist_bpid like @p or NsdlBPList_Name like @c)";
    const string CdslDps = "select CdslDPs_DPID, CdslDPs_Name, CdslDPs_DPID from master_cdsldps where CdslDPs_DPID like @p or CdslDPs_Name like @c";
    /// <summary>
    /// Two empty strings pad this query to five columns, so lines from either depository's
    /// clearing-member search carry the same number of fields.
    /// </summary>
    const string NsdlCms = "select nsdlbplist_bpid, NsdlBPList_Name, nsdlbplist_associatedccid, '', '' from master_nsdlbplist where (NsdlBPList_BPRole=3 or NsdlBPList_BPRole=40) and (nsdlbplist_bpid like @p or NsdlBPList_Name like @c)";
    const string CdslCms = "select CdslCMs_BOID, CdslCMs_Name, CdslCMs_ExchangeID, CdslCMs_CMID, CdslCMs_CHID from master_cdslcms where CdslCMs_BOID like @p or CdslCMs_CMID like @p or CdslCMs_Name like @c";

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string kind = context.Request["kind"], q = (context.Request["q"] ?? "").Trim();
        // Any depository other than NSDL counts as CDSL, both for the order of the queries and for
        // the client-id query.
        bool nsdl = (string)context.Session["dp"] == "NSDL", settlement = kind == "Searchsettlementfrom" || kind == "Searchsettlementto";
        // An unknown or missing kind selects no queries, so nothing is written.
        string[] sql =
            kind == "Searchslip" ? new[] { "select ISIN_Code, ISIN_Name from master_isins where ISIN_Code like @p or ISIN_Name like @c" }
            : settlement ? new[] { "select Settlement_Number, Settlement_Description, Settlement_Number from master_settlements where Settlement_Number like @p or Settlement_Description like @c" }
            : kind == "Searchdpid" ? (nsdl ? new[] { NsdlDps, CdslDps } : new[] { CdslDps, NsdlDps })
            : kind == "Searchcmbpid" ? (nsdl ? new[] { NsdlCms, CdslCms } : new[] { CdslCms, NsdlCms })
            : kind == "Searchclientid" ? new[] { nsdl
                ? "select nsdlclients_benaccountid, NsdlClients_Name from master_nsdlclients where nsdlclients_benaccountid like @p or NsdlClients_Name like @c"
                : "select SUBSTRING(CDSLCLIENTS_BOID,9,8), CdslClients_Name from master_cdslclients where SUBSTRING(CDSLCLIENTS_BOID,9,8) like @p or CdslClients_Name like @c" }
            : new string[0];
        context.Response.ContentType = "text/plain";
        if (context.Session["dp"] == null || q == "") return;
        var sb = new StringBuilder();
        // n carries across queries, so ten is a total: if the first query matches 7 rows the
        // second adds at most 3, and once 10 are written the second still runs but reads none.
        int n = 0;
        using (var con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            con.Open();
            foreach (string s in sql)
            {
                var com = new SqlCommand(s, con);
                // For q "IN3", @p is "IN3%" and @c is "%IN3%".
                com.Parameters.Add(new SqlParameter("@p", q + "%"));
                com.Parameters.Add(new SqlParameter("@c", "%" + q + "%"));
                using (SqlDataReader r = com.ExecuteReader())
                    for (; n < 10 && r.Read(); n++)
                    {
                        // A row ("IN300001", "ABC LTD", "IN300001") becomes "IN300001[ABC
                        // LTD]|IN300001[ABC LTD]|IN300001"; for settlements the first field is the
                        // bare number instead.
                        string id = r[0].ToString(), text = id + "[" + r[1] + "]";
                        sb.Append(settlement ? id : text).Append('|').Append(text);
                        for (int i = 2; i < r.FieldCount; i++) sb.Append('|').Append(r[i]);
                        sb.Append('\n');
                    }
            }
        }
        context.Response.Write(sb.ToString());
    }
}
