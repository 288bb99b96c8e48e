/*
 * Backs a page that lists captured delivery-instruction slips for one date and depository, lets a
 * verifier edit a slip in a grid form, verify or re-enter slips, and export a PDF. Each request
 * that has a signed-in user starts in Page_Load, which fixes Session["dp"] to a depository value
 * and reloads the grid and slip list through the Fetch_SingleCapturing_Verification procedure.
 * That reload fills VerificationPageDs and DtAllSlipVerifiy before the postback and callback
 * handlers use them. When the grid builds its edit form, GvMatchedRecord_HtmlEditFormCreated
 * copies the form inputs into the values dictionary, and the validating and updating handlers
 * later read that dictionary in the same request. Market-type lists come from one of two master
 * tables, chosen by depository and transaction code, with a fixed three-entry mapping between the
 * long and short id forms.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.ComponentModel;
using DevExpress.Web;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

using System.Collections.Generic;

public partial class management_frm_Verification_SingalCapturing : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Holds the result of the latest full load: table 0 feeds the grid and table 1 feeds the slip
    /// list.
    /// </summary>
    DataSet VerificationPageDs = new DataSet();
    /// <summary>
    /// A new adapter replaces this one inside each full load, and the using block there disposes
    /// it.
    /// </summary>
    SqlDataAdapter VerificationPageDa = new SqlDataAdapter();
    /// <summary>
    /// Query helper built on the default connection string. It serves the GetDataTable(table,
    /// columns, where-text) lookups, whose where-text is built by string concatenation, and the
    /// server date.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Holds the raw segment value read in Page_Load. The rest of the page tests Session["dp"], not
    /// this field.
    /// </summary>
    public string dp;
    /// <summary>
    /// Edit-form values keyed by name. A page instance lives for one request, so this holds only
    /// what the edit-form handler added during the current request. The validating and updating
    /// handlers index it directly, so every key they read must have been added on the branch that
    /// ran.
    /// </summary>
    Dictionary<string, object> values = new Dictionary<string, object>();
    /// <summary>
    /// The slip table (table 1 of the full load), kept for the verify-all command. It is set only
    /// when the procedure returns at least two tables.
    /// </summary>
    DataTable DtAllSlipVerifiy;


    #region Private Control Function

    #region Set Bind GridList
    /// <summary>
    /// Clears the grid by binding it to nothing.
    /// </summary>
    private void BindGrid(ASPxGridView Grid)
    {
        Grid.DataSource = null;
        Grid.DataBind();
    }
    /// <summary>
    /// A DataSet with at least one table is bound even when that table has no rows. A set with no
    /// tables clears the grid instead.
    /// </summary>
    private void BindGrid(ASPxGridView Grid, DataSet Ds)
    {
        if (Ds.Tables.Count > 0)
        {
            Grid.DataSource = Ds;
            Grid.DataBind();
        }
        else
        {
            Grid.DataSource = null;
            Grid.DataBind();
        }
    }
    /// <summary>
    /// Binds only a table that has rows. An empty table clears the grid, so no earlier rows remain
    /// on screen.
    /// </summary>
    private void BindGrid(ASPxGridView Grid, DataTable Dt)
    {
        if (Dt.Rows.Count > 0)
        {
            Grid.DataSource = Dt;
            Grid.DataBind();
        }
        else
        {
            Grid.DataSource = null;
            Grid.DataBind();
        }
    }

    #endregion

    #region Set Bind ComBox
    /// <summary>
    /// Shows the slip list in a combo whose single column displays textfield and whose item value
    /// is valuefield. If the combo already has columns, the first one is removed and a 50% wide
    /// replacement is added, which keeps a one-column combo at one column across repeated loads. A
    /// combo with no columns gets the new column without a width. An empty table unbinds the combo.
    /// </summary>
    private void BindComboColumn(ASPxComboBox Cmb, DataTable dt, string textfield, string valuefield)
    {
        if (dt.Rows.Count > 0)
        {
            if (Cmb.Columns.Count > 0)
            {
                Cmb.Columns.RemoveAt(0);
                ListBoxColumn NewPanNoCol = new ListBoxColumn();
                NewPanNoCol.Name = "SlipNumber";
                NewPanNoCol.Width = Unit.Percentage(50);
                NewPanNoCol.FieldName = textfield;
                Cmb.Columns.Add(NewPanNoCol);
                Cmb.ValueField = valuefield;
                Cmb.DataSource = dt;
                Cmb.DataBind();
            }
            else
            {
                ListBoxColumn NewPanNoCol = new ListBoxColumn();
                NewPanNoCol.Name = "SlipNumber";
                NewPanNoCol.FieldName = textfield;
                Cmb.Columns.Add(NewPanNoCol);
                Cmb.ValueField = valuefield;
                Cmb.DataSource = dt;
                Cmb.DataBind();
            }
        }
        else
        {
            Cmb.DataSource = null;
            Cmb.DataBind();
        }
    }
    /// <summary>
    /// Clears the items, then binds the table using the given text and value fields. With no rows
    /// the combo is bound to null instead, and the item clear runs only on the non-empty path.
    /// </summary>
    private void BindCombo(ASPxComboBox Cmb, DataTable dt, string textfield, string valuefield)
    {
        if (dt.Rows.Count > 0)
        {
            Cmb.Items.Clear();
            Cmb.DataSource = dt;
            Cmb.TextField = textfield;
            Cmb.ValueField = valuefield;
            Cmb.DataBind();
        }
        else
        {
            Cmb.DataSource = null;
            Cmb.DataBind();
        }
    }
    /// <summary>
    /// DataSet variant: binds when the set has any table, even one with no rows. A set with no
    /// tables unbinds the combo.
    /// </summary>
    private void BindCombo(ASPxComboBox Cmb, DataSet ds, string textfield, string valuefield)
    {
        if (ds.Tables.Count > 0)
        {
            Cmb.Items.Clear();
            Cmb.DataSource = ds;
            Cmb.TextField = textfield;
            Cmb.ValueField = valuefield;
            Cmb.DataBind();
        }
        else
        {
            Cmb.DataSource = null;
            Cmb.DataBind();
        }
    }

    /// <summary>
    /// Selects the position that IndexOf reports for a freshly built item with this text. IndexOf
    /// returns -1 when it finds no equal item.
    /// </summary>
    private void SetValueInCombo(ASPxComboBox Cmb, string value)
    {
        Cmb.SelectedIndex = Cmb.Items.IndexOf(new ListEditItem(value));
    }

    /// <summary>
    /// Finds the item whose value equals the integer and selects its position.
    /// </summary>
    private void SetValueInCombo(ASPxComboBox Cmb, int value)
    {
        int index = Cmb.Items.IndexOf(Cmb.Items.FindByValue(value));
        Cmb.SelectedIndex = index;
    }
    #endregion

    #endregion

    #region Public Control Function


    private void BindMarketTypeFrom()
    {

    }
    private void BindMarketTypeTo()
    {

    }
    /// <summary>
    /// Full reload, used by Page_Load, by the date and show handlers and after edits, cancels and
    /// verifications. The procedure's first table refills the grid. Its second table, when present,
    /// refills the slip combo and DtAllSlipVerifiy.
    /// </summary>
    private void Load_Matched_UnMatchedRecord_InGrids()
    {
        string WhichRecord = string.Empty;

        // Chooser index 0 to 4 becomes the @WhichRecord mode, so index 2 sends "AcceptedRecord".
        // Any other index, such as -1 when nothing is selected, leaves the mode as an empty
        // string.
        if (CmbRecordChoser.SelectedIndex == 0)
        {
            WhichRecord = "MatchedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 1)
        {
            WhichRecord = "AllRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 2)
        {
            WhichRecord = "AcceptedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 3)
        {
            WhichRecord = "RejectedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 4)
        {
            WhichRecord = "NotVerifyRecord";
        }

        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            using (SqlCommand Com = new SqlCommand("Fetch_SingleCapturing_Verification", Con))
            {
                Com.CommandType = CommandType.StoredProcedure;
                // The editor value goes through ToString and then Convert.ToDateTime, so it is
                // parsed with the server's current culture, and the editor must hold a value.
                Com.Parameters.AddWithValue("@date", Convert.ToDateTime(dtentrydate.Value.ToString()));
                Com.Parameters.AddWithValue("@WhichRecord", WhichRecord); //'MatchedRecord','AllRecord','AcceptedRecord','RejectedRecord','NotVerifyRecord'
                Com.Parameters.AddWithValue("@WhichDp", Session["dp"].ToString());
                using (VerificationPageDa = new SqlDataAdapter(Com))
                {
                    // Clear empties the rows of the existing tables, so a second fill in the same
                    // request reuses those tables instead of appending duplicate rows.
                    VerificationPageDs.Clear();
                    VerificationPageDa.Fill(VerificationPageDs);
                }
            }
        }
        // With no tables the grid keeps its earlier binding. With exactly one table only the grid
        // changes, and the slip combo and DtAllSlipVerifiy keep their previous contents.
        if (VerificationPageDs.Tables.Count > 0)
        {
            BindGrid(GvMatchedRecord, VerificationPageDs.Tables[0]);
            if (VerificationPageDs.Tables.Count > 1)
            {
                BindComboColumn(CmbSlip, VerificationPageDs.Tables[1], "SlipText", "SlipValue");
                DtAllSlipVerifiy = VerificationPageDs.Tables[1];
            }
        }
    }

    /// <summary>
    /// Reload for a filter change. It uses the same mode mapping and procedure as the full load,
    /// but fills a local DataSet and rebinds only the grid. The slip combo and DtAllSlipVerifiy are
    /// left untouched. Binding the DataSet overload shows an empty result as a bound empty grid
    /// rather than clearing it.
    /// </summary>
    private void Load_SelectedRecord_InGrids()
    {
        string WhichRecord = string.Empty;

        if (CmbRecordChoser.SelectedIndex == 0)
        {
            WhichRecord = "MatchedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 1)
        {
            WhichRecord = "AllRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 2)
        {
            WhichRecord = "AcceptedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 3)
        {
            WhichRecord = "RejectedRecord";
        }
        else if (CmbRecordChoser.SelectedIndex == 4)
        {
            WhichRecord = "NotVerifyRecord";
        }

        DataSet Ds = new DataSet();
        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            using (SqlCommand Com = new SqlCommand("Fetch_SingleCapturing_Verification", Con))
            {
                Com.CommandType = CommandType.StoredProcedure;
                Com.Parameters.AddWithValue("@date", Convert.ToDateTime(dtentrydate.Value.ToString()));
                Com.Parameters.AddWithValue("@WhichRecord", WhichRecord); //'MatchedRecord','AllRecord','AcceptedRecord','RejectedRecord','NotVerifyRecord'
                Com.Parameters.AddWithValue("@WhichDp", Session["dp"].ToString());
                using (SqlDataAdapter Da = new SqlDataAdapter(Com))
                {
                    Ds.Clear();
                    Da.Fill(Ds);
                }
            }
        }
        BindGrid(GvMatchedRecord, Ds);
    }

    private void CreateCrystalReport()
    {

        ReportDocument rptt = new ReportDocument();
        string filename = string.Empty;

        DataSet ds = new DataSet();
        string FormulaFieldCompName = string.Empty;
        if (ViewState["CompanyName"] != null)
        {
            // Without a company name in ViewState the parameter is an empty string.
            FormulaFieldCompName = (ViewState["CompanyName"].ToString()) + "[" + HttpContext.Current.Session["usersegid"].ToString() + "]";
        }
        else
        {
            FormulaFieldCompName = string.Empty;
        }

        if (Session["dp"].ToString() == "NSDL")
        {
            filename = "NSDLVerificationTransaction";
        }
        else
        {
            filename = "CDSLVerificationTransaction";
        }

        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            using (SqlCommand Com = new SqlCommand("Fetch_SingleCapturing_Verification", Con))
            {
                Com.CommandType = CommandType.StoredProcedure;
                Com.Parameters.AddWithValue("@date", Convert.ToDateTime(dtentrydate.Value.ToString()));
                Com.Parameters.AddWithValue("@WhichRecord", "ReportRecord");
                Com.Parameters.AddWithValue("@WhichDp", Session["dp"].ToString());
                using (SqlDataAdapter daa = new SqlDataAdapter(Com))
                {
                    ds.Clear();
                    daa.Fill(ds);
                }
            }
        }

        // Logon pieces come from splitting the connection string on ';' and keeping the text after
        // the first '=' of each segment, so "k= v" gives "v". The call passes segment 2 as the
        // user, 3 as the password, 0 as the server and 1 as the database. The string must
        // therefore start with those four parts in that order. Fewer than four segments throw
        // IndexOutOfRangeException.
        string connectionstring = ConfigurationManager.AppSettings["DBConnectionDefault"];
        string[] Connectionstring_Array = connectionstring.Split(';');
        // The path is resolved from the current page's virtual location through Server.MapPath.
        String rptFileName = Server.MapPath("..\\management\\SingleCapturingTransaction.rpt");

        try
        {
            rptt.Load(rptFileName);
            // The procedure must return at least two tables for this mode, because the second one
            // is the report data.
            rptt.SetDataSource(ds.Tables[1]);

            rptt.SetDatabaseLogon(Connectionstring_Array[2].Substring(Connectionstring_Array[2].IndexOf("=") + 1).Trim(),
                                                        Connectionstring_Array[3].Substring(Connectionstring_Array[3].IndexOf("=") + 1).Trim(),
                                                        Connectionstring_Array[0].Substring(Connectionstring_Array[0].IndexOf("=") + 1).Trim(),
                                                        Connectionstring_Array[1].Substring(Connectionstring_Array[1].IndexOf("=") + 1).Trim(), false);
            rptt.SetParameterValue("@feild", FormulaFieldCompName);
            // The true flag sends the PDF as an attachment named by filename.
            rptt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, filename);
        }
        finally
        {
            // Runs even when loading, logon or export throws, so the report is always closed and
            // disposed.
            rptt.Close();
            rptt.Dispose();
        }
    }

    /// <summary>
    /// Finds an exchange or clearing id for a client. Under NSDL it reads the client's
    /// corresponding BP id, limited to rows with a non-empty id and category 3. It then reads that
    /// partner's associated CC id from rows with role 3 or 40. Otherwise it matches the client id
    /// to characters 9 to 16 of the BO id, which for a 16-character BO id are the last eight.
    /// Single quotes are doubled so each value stays inside its SQL literal.
    /// </summary>
    private string Fetch_Exchange(string BenID)
    {
        String criteria = null;
        if (Session["dp"].ToString() == "NSDL")
        {
            criteria = "nsdlclients_benaccountid='" + BenID.Replace("'", "''") + "'  and len(nsdlclients_correspondingbpid)>0 and NsdlClients_BenAccountCategory=3";
            DataTable DtNsdlClient = oDBEngine.GetDataTable("master_nsdlclients", "nsdlclients_correspondingbpid", criteria);

            // When no NSDL client matches, the method falls through to the empty string at its
            // end. The second lookup and the other depository's lookup read row 0 directly, so
            // those queries must return a row.
            if (DtNsdlClient.Rows.Count > 0 && DtNsdlClient.Rows[0][0] != null)
            {
                criteria = "(NsdlBPList_BPRole=3 or NsdlBPList_BPRole=40)  and nsdlbplist_bpid='" + DtNsdlClient.Rows[0][0].ToString().Replace("'", "''") + "'";
                DataTable DtBPList = oDBEngine.GetDataTable("master_nsdlbplist", "nsdlbplist_associatedccid", criteria);
                return DtBPList.Rows[0][0].ToString();
            }
        }
        else
        {
            criteria = "SUBSTRING(CDSLCLIENTS_BOID,9,8)='" + BenID.Replace("'", "''") + "'";
            DataTable CdslClients_dt = oDBEngine.GetDataTable("MASTER_CDSLCLIENTS", "CDSLCLIENTS_EXCHANGEID", criteria);
            return CdslClients_dt.Rows[0][0].ToString();

        }
        return string.Empty;
    }
    /// <summary>
    /// Chooses the market-type table from the combo's selected value. Under NSDL, value "3" reads
    /// the CDSL table and any other value reads the NSDL table; other sessions do the reverse. The
    /// CDSL columns are aliased to the NSDL names, so BindCombo uses the same text and value fields
    /// whichever table answers. The combo must have a selection.
    /// </summary>
    private DataTable Fetch_MarketType(ASPxComboBox CmbTran, string ccid)
    {

        string criteria = null;
        string strTran = (CmbTran.SelectedItem.Value).ToString();
        if (Session["dp"].ToString() == "NSDL")
        {
            if (strTran == "3")
            {
                criteria = "CdslMarketTypes_ExchangeID = '" + ccid.Trim().Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_cdslMarketTypes", "cdslMarketTypes_typeid as NsdlMarketType_dpmcode, cdslMarketTypes_Description as NsdlMarketType_Description  ", criteria);
            }
            else
            {


                criteria = "NsdlMarketType_CCID = '" + ccid.Trim().Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_NsdlMarketTypes", "NsdlMarketType_dpmcode , NsdlMarketType_Description  ", criteria);
            }
        }
        else
        {
            if (strTran != "3")
            {
                criteria = "CdslMarketTypes_ExchangeID = '" + ccid.Trim().Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_cdslMarketTypes", "cdslMarketTypes_typeid as NsdlMarketType_dpmcode, cdslMarketTypes_Description as NsdlMarketType_Description  ", criteria);
            }
            else
            {


                criteria = "NsdlMarketType_CCID = '" + ccid.Trim().Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_NsdlMarketTypes", "NsdlMarketType_dpmcode , NsdlMarketType_Description  ", criteria);
            }


        }
    }
    /// <summary>
    /// Market-type list keyed by transaction code. Under NSDL, codes "31" and "32" read the CDSL
    /// table after converting the three listed long ids to short codes, so "IN001150" becomes "11".
    /// Other NSDL codes read the NSDL table with the trimmed id as given. Every other session
    /// always reads the CDSL table after the same conversion. Unlisted ids pass through unchanged.
    /// </summary>
    private DataTable Fetch_MarketType(string strTran, string ccid)
    {
        string TempExCode = "";
        String criteria = null;
        if (Session["dp"].ToString() == "NSDL")
        {
            if ((strTran == "31") || (strTran == "32"))
            {
                if (ccid == "IN001002")
                    TempExCode = "12";
                else if (ccid == "IN001150")
                    TempExCode = "11";
                else if (ccid == "IN001027")
                    TempExCode = "13";
                else
                    TempExCode = ccid;

                criteria = "CdslMarketTypes_ExchangeID = '" + TempExCode.Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_cdslMarketTypes", "cdslMarketTypes_typeid as NsdlMarketType_dpmcode, cdslMarketTypes_Description as NsdlMarketType_Description  ", criteria);


            }
            else
            {


                criteria = "NsdlMarketType_CCID = '" + ccid.Trim().Replace("'", "''") + "'";
                return oDBEngine.GetDataTable("Master_NsdlMarketTypes", "NsdlMarketType_dpmcode , NsdlMarketType_Description  ", criteria);
            }
        }
        else
        {
            if (ccid == "IN001002")
                TempExCode = "12";
            else if (ccid == "IN001150")
                TempExCode = "11";
            else if (ccid == "IN001027")
                TempExCode = "13";
            else
                TempExCode = ccid;

            criteria = "CdslMarketTypes_ExchangeID = '" + TempExCode.Trim().Replace("'", "''") + "'";
            return oDBEngine.GetDataTable("Master_cdslMarketTypes", "cdslMarketTypes_typeid as NsdlMarketType_dpmcode, cdslMarketTypes_Description as NsdlMarketType_Description  ", criteria);

        }
    }

    /// <summary>
    /// Market-type list keyed only by the id. This method tests for "CDSL": that session converts
    /// long ids to short codes for the CDSL table. Any other session converts short codes back to
    /// long ids for the NSDL table, so "12" becomes "IN001002". Unlisted values pass through
    /// unchanged.
    /// </summary>
    private DataTable Fetch_MarketType(string ccid)
    {
        string TempExCode = "";
        string ExTemCode = "";
        String criteria = null;
        if (Session["dp"].ToString() == "CDSL")
        {
            if (ccid == "IN001002")
                TempExCode = "12";
            else if (ccid == "IN001150")
                TempExCode = "11";
            else if (ccid == "IN001027")
                TempExCode = "13";
            else
                TempExCode = ccid;

            criteria = "CdslMarketTypes_ExchangeID = '" + TempExCode.Replace("'", "''") + "'";
            return oDBEngine.GetDataTable("Master_cdslMarketTypes", "cdslMarketTypes_typeid as NsdlMarketType_dpmcode, cdslMarketTypes_Description as NsdlMarketType_Description  ", criteria);


        }
        else
        {
            if (ccid == "12")
                ExTemCode = "IN001002";
            else if (ccid == "11")
                ExTemCode = "IN001150";
            else if (ccid == "13")
                ExTemCode = "IN001027";
            else
                ExTemCode = ccid;


            criteria = "NsdlMarketType_CCID = '" + ExTemCode.Replace("'", "''") + "'";
            return oDBEngine.GetDataTable("Master_NsdlMarketTypes", "NsdlMarketType_dpmcode , NsdlMarketType_Description  ", criteria);
        }

    }

    /// <summary>
    /// Appends transaction-type items without clearing the list first. With a CC/CM id, both
    /// depositories get eight items. Without one, NSDL gets five and the other depository seven,
    /// and the edit form uses the count of eight to tell these lists apart. Value "1" is labelled
    /// "Market" under NSDL but "Demat" otherwise, and the save mapping relies on that.
    /// </summary>
    private void FillTransCombo(ASPxComboBox CMB, bool CCCMIDExistOrNot)
    {
        if (Session["dp"].ToString() == "NSDL")
        {
            if (CCCMIDExistOrNot)
            {
                CMB.Items.Add(new ListEditItem("Off-Market", "2"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)(N)", "31"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)(E)", "32"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(OffMkt.)", "4"));
                CMB.Items.Add(new ListEditItem("Inter-Settlement", "5"));
                CMB.Items.Add(new ListEditItem("Delivery Out(R)", "61"));
                CMB.Items.Add(new ListEditItem("Delivery Out(IR)", "62"));
                CMB.Items.Add(new ListEditItem("CM pool to pool", "7"));

            }
            else
            {
                CMB.Items.Add(new ListEditItem("Market", "1"));
                CMB.Items.Add(new ListEditItem("Off-Market", "2"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)(N)", "31"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)(E)", "32"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(OffMkt.)", "4"));
            }

        }
        else
        {
            if (CCCMIDExistOrNot)
            {
                CMB.Items.Add(new ListEditItem("Off-Market", "2"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)", "3"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(OffMkt.)", "4"));
                CMB.Items.Add(new ListEditItem("Inter-Settlement", "5"));
                CMB.Items.Add(new ListEditItem("Delivery Out(R)", "61"));
                CMB.Items.Add(new ListEditItem("Delivery Out(IR)", "62"));
                CMB.Items.Add(new ListEditItem("CM pool to pool(N)", "71"));
                CMB.Items.Add(new ListEditItem("CM pool to pool(E)", "72"));
            }
            else
            {
                CMB.Items.Add(new ListEditItem("Market(N)", "11"));
                CMB.Items.Add(new ListEditItem("Market(E)", "12"));
                CMB.Items.Add(new ListEditItem("On-Market", "13"));
                CMB.Items.Add(new ListEditItem("Off-Market", "2"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(Mkt.)", "3"));
                CMB.Items.Add(new ListEditItem("Inter-Depository(OffMkt.)", "4"));
                CMB.Items.Add(new ListEditItem("Demat", "1"));
            }
        }
    }
    /// <summary>
    /// Returns the selected item's value as text, or an empty string when nothing is selected.
    /// </summary>
    private string ComboSelectedValue_Exist(ASPxComboBox Cmb)
    {
        if (Cmb.SelectedItem != null)
        {
            return (Cmb.SelectedItem.Value).ToString();
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Reports whether the combo has a selected item.
    /// </summary>
    private bool ComboSelectedValue_Existbool(ASPxComboBox Cmb)
    {
        if (Cmb.SelectedItem != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Returns the selected item's Value, not its display text, or an empty string when nothing is
    /// selected.
    /// </summary>
    private string ComboSelectedText_Exist(ASPxComboBox Cmb)
    {
        if (Cmb.SelectedItem != null)
        {
            return (Cmb.SelectedItem.Value).ToString();
        }
        return string.Empty;
    }
    private bool ComboSelectedText_Existbool(ASPxComboBox Cmb)
    {
        if (Cmb.SelectedItem != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the text unless it is empty. The Existbool twins report the same test as a flag, and
    /// callers pair them to avoid calling Substring on a blank box.
    /// </summary>
    private string AspxTextBoxText_Exist(ASPxTextBox Txt)
    {

        if (Txt.Text != "")
        {
            return Txt.Text;
        }
        return string.Empty;
    }
    private bool AspxTextBoxText_Existbool(ASPxTextBox Txt)
    {
        if (Txt.Text != "")
        {
            return true;
        }
        return false;
    }
    private string AspTextBoxText_Exist(TextBox Txt)
    {
        if (Txt.Text != "")
        {
            return Txt.Text;
        }
        return string.Empty;
    }
    private bool AspTextBoxText_Existbool(TextBox Txt)
    {
        if (Txt.Text != "")
        {
            return true;
        }
        return false;
    }
    #endregion


    #region Grid Events

    /// <summary>
    /// Runs on every request. Without Session["userid"] it only emits the client SignOff() script
    /// and returns before any data load. Otherwise it fixes the depository: Session["Segmentname"]
    /// is copied as it is, or Session["userlastsegment"] "9" gives "NSDL" and any other value gives
    /// "CDSL". The hidden field mirrors the choice for client script. First loads and postbacks
    /// alike then run the full reload, which is what fills DtAllSlipVerifiy before the callbacks
    /// read it.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }
        if (HttpContext.Current.Session["Segmentname"] != null)
        {
            string strSegmentName = HttpContext.Current.Session["Segmentname"].ToString();
            this.dp = strSegmentName;
            Session["dp"] = strSegmentName;
            hdnDPSessionValue.Value = strSegmentName;
        }
        else
        {
            this.dp = HttpContext.Current.Session["userlastsegment"].ToString();
            if (this.dp == "9")
            {
                Session["dp"] = "NSDL";
                hdnDPSessionValue.Value = "NSDL";
            }
            else
            {
                Session["dp"] = "CDSL";
                hdnDPSessionValue.Value = "CDSL";
            }
        }

        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");

        if (!Page.IsPostBack)
        {
            // Looks up the company name once by Session["LastCompany"] for the report parameter
            // and keeps it in ViewState. The lookup must find a row.
            DataTable dtCompany = oDBEngine.GetDataTable(" tbl_master_company  ", "cmp_Name", "cmp_internalid='" + HttpContext.Current.Session["LastCompany"] + "' ");
            ViewState["CompanyName"] = dtCompany.Rows[0]["cmp_Name"].ToString();

            // Restores a date chosen earlier in the session. Otherwise today is used and stored,
            // so later first loads reuse it.
            if (Session["VerificationDate"] != null)
            {
                dtentrydate.Date = Convert.ToDateTime(Session["VerificationDate"].ToString());
            }
            else
            {
                dtentrydate.Date = DateTime.Today;
                Session["VerificationDate"] = DateTime.Today.ToString();
            }
            Load_Matched_UnMatchedRecord_InGrids();
        }
        else
        {
            Load_Matched_UnMatchedRecord_InGrids();
        }
    }

    /// <summary>
    /// Builds the edit form for the row being edited and, as its last step, stores everything
    /// needed for saving in values. It fills the transaction-type list and sets each date editor
    /// from the grid row only when the editor is blank, so posted edits survive the form being
    /// rebuilt. It shows or enables inputs by transaction type. It then maps the inputs to update
    /// keys according to the selected transaction code and the depository.
    /// </summary>
    protected void GvMatchedRecord_HtmlEditFormCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewEditFormEventArgs e)
    {

        string strcmid = "";
        string strEnteredBy;
        string strRecordID;
        string strEntryUserRole;
        DataTable DtbType;

        this.Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>PageLoad();</script>");

        ASPxGridView Grid = GvMatchedRecord;


        // Every GetRowValues read below uses the editing row's visible index.
        int VisibleIndex_Rec = Grid.EditingRowVisibleIndex;

        TextBox txtdpid = (TextBox)Grid.FindEditFormTemplateControl("txtdpid");
        ASPxTextBox id = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtid");
        strRecordID = id.Text;
        ASPxTextBox EntryUserRole = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtEntryUserRole");
        strEntryUserRole = EntryUserRole.Text;

        ASPxTextBox EnteredBy = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtEnteredby");
        strEnteredBy = EnteredBy.Text;

        // TransValue is the row's display label and is matched against item texts below. The
        // stored code goes into ViewState because the market-to callback, which runs in a later
        // request, needs it.
        string TransValue = (Grid.GetRowValues(VisibleIndex_Rec, "TransactionType")).ToString();
        ViewState["strTranTypeValue"] = (Grid.GetRowValues(VisibleIndex_Rec, "NsdlOffline_TransactionType")).ToString();

        ASPxDateEdit dtexec = (ASPxDateEdit)Grid.FindEditFormTemplateControl("dtexec");
        string strexc = Grid.GetRowValues(VisibleIndex_Rec, "ExecutionDate").ToString();
        // When the row has no execution date, the editor is left as it is.
        if (strexc != "")
        {
            if (dtexec.Text == "")
            {
                dtexec.Date = Convert.ToDateTime(strexc);
            }
            else
            {
                dtexec.Date = Convert.ToDateTime(dtexec.Value);
            }
        }

        ASPxComboBox CmbTran = (ASPxComboBox)Grid.FindEditFormTemplateControl("ComboTranType");
        ASPxTextBox CCCMidOrCHID = (ASPxTextBox)(Grid.FindEditFormTemplateControl("txtSourceCCCMID"));
        // A blank CC/CM id selects the shorter type list, and any text selects the eight-item
        // list.
        if (CCCMidOrCHID.Text.Trim().Equals(string.Empty))
        {
            FillTransCombo(CmbTran, false);
        }
        else
        {
            FillTransCombo(CmbTran, true);
        }

        // The type is set by its label. The later read of CmbTran.SelectedItem.Value depends on
        // this label matching one of the items just added.
        CmbTran.Text = TransValue;

        ASPxComboBox cmbmktfrm = null;

        ASPxComboBox cmblockdrp = null;
        string strExchangeId = null;
        string strMarket = null;
        string strOtherMarket = null;

        TextBox settlfromtbox = null;
        TextBox dptbox = null;
        TextBox clienttbox = null;
        TextBox cmbptbox = null;
        ASPxTextBox tbcccmidbox = null;
        ASPxTextBox tbexch = null;

        ASPxComboBox cmbmktto = null;
        string strOtherMarkettype = null;
        string strMarkettype = null;

        TextBox settltobox = null;
        TextBox isinbox = null;
        ASPxDateEdit tradedate = null;
        string Strtrandate;
        ASPxTextBox qty = null;
        string strQty;

        ASPxTextBox AccRej = null;
        TextBox Reason = null;
        ASPxTextBox CHBox = null;

        // Demat path: the lock-in list is filled only once. A row value of "Y" shows as "Lock-in"
        // and anything else as "Free", and a selection that is already present takes precedence
        // over the row.
        if (TransValue == "Demat")
        {
            cmblockdrp = (ASPxComboBox)Grid.FindEditFormTemplateControl("drpLockinStatus");
            if (cmblockdrp.Items.Count == 0)
            {
                cmblockdrp.Items.Add(new ListEditItem("Lock-in", "Y"));
                cmblockdrp.Items.Add(new ListEditItem("Free", "N"));
            }
            string cmbvalue = "";
            if (Convert.ToString(Grid.GetRowValues(VisibleIndex_Rec, "CdslOffline_LockinStatus")) == "Y")
            {
                cmbvalue = "Lock-in";
            }
            else
            {
                cmbvalue = "Free";
            }

            if (cmblockdrp.SelectedItem != null)
            {
                cmblockdrp.Text = cmblockdrp.SelectedItem.Text;
            }
            else
            {
                cmblockdrp.Text = cmbvalue;
            }

            ASPxDateEdit DispatchDt = (ASPxDateEdit)Grid.FindEditFormTemplateControl("dtDispatchDate");
            if (DispatchDt.Text == "")
            {
                // Takes the dispatch date from the row when the editor is blank, so the row must
                // carry a parseable date.
                DispatchDt.Date = Convert.ToDateTime(Convert.ToString(Grid.GetRowValues(VisibleIndex_Rec, "CdslOffline_DispatchDate")));
            }
            else
            {
                DispatchDt.Date = Convert.ToDateTime(DispatchDt.Value);
            }

            ASPxDateEdit LockinDt = (ASPxDateEdit)Grid.FindEditFormTemplateControl("dtLockExpDate");


            // The earliest selectable expiry is the database server's current date, not the web
            // server's.
            LockinDt.MinDate = oDBEngine.GetDate().Date;

            if (Convert.ToString(Grid.GetRowValues(VisibleIndex_Rec, "CdslOffline_LockinExpiryDate")) != "")
            {
                if (LockinDt.Text == "")
                {
                    LockinDt.Date = Convert.ToDateTime(Convert.ToString(Grid.GetRowValues(VisibleIndex_Rec, "CdslOffline_LockinExpiryDate")));
                }
                else
                {
                    LockinDt.Date = Convert.ToDateTime(LockinDt.Value);
                }
            }
        }
        else
        {
            // Transfer path: the from-market list is built from the client's exchange id, which
            // Fetch_Exchange returns for the row's ClientID. It falls back to the row's MarketType
            // label when nothing is selected.
            cmbmktfrm = (ASPxComboBox)Grid.FindEditFormTemplateControl("ComboMktfrm");
            strMarket = (Grid.GetRowValues(VisibleIndex_Rec, "MarketType")).ToString();
            strOtherMarket = (Grid.GetRowValues(VisibleIndex_Rec, "NsdlOffline_MarketType")).ToString();
            strcmid = (Grid.GetRowValues(VisibleIndex_Rec, "ClientID")).ToString();

            strExchangeId = Fetch_Exchange(strcmid);

            DtbType = Fetch_MarketType(strExchangeId);
            BindCombo(cmbmktfrm, DtbType, "NsdlMarketType_Description", "NsdlMarketType_dpmcode");

            cmbmktfrm.Text = ComboSelectedText_Existbool(cmbmktfrm) ? ComboSelectedText_Exist(cmbmktfrm) : strMarket;

            settlfromtbox = (TextBox)Grid.FindEditFormTemplateControl("txtsettfrm");
            // These attributes wire client-side search lookups. Each one passes the box, a search
            // mode name and the key event.
            settlfromtbox.Attributes.Add("onkeyup", "CallAjaxSettlementfrm(this,'Searchsettlementfrom',event)");

            dptbox = (TextBox)Grid.FindEditFormTemplateControl("txtdpid");
            dptbox.Attributes.Add("onkeyup", "CallAjaxdpid(this,'Searchdpid',event)");

            clienttbox = (TextBox)Grid.FindEditFormTemplateControl("txtclientid");
            clienttbox.Attributes.Add("onkeyup", "CallAjaxclient(this,'Searchclientid',event)");

            cmbptbox = (TextBox)Grid.FindEditFormTemplateControl("txtcmbpid");
            cmbptbox.Attributes.Add("onkeyup", "CallAjaxcmbpid(this,'Searchcmbpid',event)");
            // Leaving the CM/BP box asks the client script to fetch market-to data.
            cmbptbox.Attributes.Add("onblur", "CallAjaxMarkettodata(this,'FetchMarketToData',event)");

            tbcccmidbox = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtCCCMID");
            tbexch = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtExchange");



            // strcmid is reused here for the exchange prefix: the first eight characters under
            // NSDL, the first two otherwise, or empty when the box is blank. A non-empty box must
            // hold at least that many characters.
            if (Session["dp"].ToString() == "NSDL")
            {
                strcmid = AspxTextBoxText_Existbool(tbexch) ? tbexch.Text.Substring(0, 8) : string.Empty;
            }
            else
            {
                strcmid = AspxTextBoxText_Existbool(tbexch) ? tbexch.Text.Substring(0, 2) : string.Empty;
            }
            tbexch.ReadOnly = true;

            cmbmktto = (ASPxComboBox)Grid.FindEditFormTemplateControl("ComboMarketTypeTo");
            strOtherMarkettype = (Grid.GetRowValues(VisibleIndex_Rec, "OtherMarketType")).ToString();
            strMarkettype = (Grid.GetRowValues(VisibleIndex_Rec, "NsdlOffline_OtherMarketType")).ToString();

            // The to-market list uses the stored transaction code together with that prefix. Under
            // NSDL, code "31" or "32" switches the list to the CDSL table.
            DtbType = Fetch_MarketType(ViewState["strTranTypeValue"].ToString(), strcmid);
            BindCombo(cmbmktto, DtbType, "NsdlMarketType_Description", "NsdlMarketType_dpmcode");

            cmbmktto.Text = ComboSelectedText_Existbool(cmbmktto) ? ComboSelectedText_Exist(cmbmktto) : strOtherMarkettype.Trim();

            settltobox = (TextBox)Grid.FindEditFormTemplateControl("txtSettlementto");
            settltobox.Attributes.Add("onkeyup", "CallAjaxSettlementto(this,'Searchsettlementto',event)");

            if (settltobox.Text.Trim() == "")
            {
                settltobox.Text = "";
            }
        }

        // The ISIN text may carry a bracketed suffix, and only the part before the first '[' is
        // saved.
        isinbox = (TextBox)Grid.FindEditFormTemplateControl("txtisin");
        isinbox.Attributes.Add("onkeyup", "CallAjaxisin(this,'Searchslip',event)");
        string strisin = (Grid.GetRowValues(VisibleIndex_Rec, "ISIN")).ToString();

        tradedate = (ASPxDateEdit)Grid.FindEditFormTemplateControl("dttran");
        Strtrandate = (Grid.GetRowValues(VisibleIndex_Rec, "TransactionDate")).ToString();
        if (tradedate.Text == "")
        {
            tradedate.Date = Convert.ToDateTime(Strtrandate);

        }
        else
        {
            tradedate.Date = Convert.ToDateTime(tradedate.Value);

        }


        qty = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtqty");
        strQty = (Grid.GetRowValues(VisibleIndex_Rec, "Quantity")).ToString();

        AccRej = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtAcceptReject");
        Reason = (TextBox)Grid.FindEditFormTemplateControl("txtRejectReason");
        CHBox = (ASPxTextBox)Grid.FindEditFormTemplateControl("txtCHID");

        // A count of eight means the CC/CM list was built. Every input is enabled first, and each
        // type then disables what it does not use. Off-Market and Inter-Depository(OffMkt.)
        // disable the CM/BP box and the to side and make the CC/CM box read-only. The Delivery Out
        // types disable the from side, the CC/CM box and the counter-party boxes.
        if (CmbTran.Items.Count == 8)
        {
            CmbTran.ReadOnly = true;
            cmbmktfrm.Enabled = true;
            settlfromtbox.Enabled = true;
            cmbmktto.Enabled = true;
            settltobox.Enabled = true;
            cmbptbox.Enabled = true;

            dptbox.Enabled = true;
            clienttbox.Enabled = true;
            if (TransValue == "Off-Market")
            {
                cmbptbox.Enabled = false;
                tbcccmidbox.ReadOnly = true;
                cmbmktto.Enabled = false;
                settltobox.Enabled = false;
            }
            else if ((TransValue == "Inter-Depository(Mkt.)(N)") || (TransValue == "Inter-Depository(Mkt.)(E)") || (TransValue == "Inter-Depository(Mkt.)"))
            {
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
            }
            else if (TransValue == "Inter-Depository(OffMkt.)")
            {
                cmbptbox.Enabled = false;
                tbcccmidbox.ReadOnly = true;
                cmbmktto.Enabled = false;
                settltobox.Enabled = false;
            }
            else if (TransValue == "Inter-Settlement")
            {
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
                cmbptbox.Enabled = false;
            }
            else if ((TransValue == "Delivery Out(R)") || (TransValue == "Delivery Out(IR)"))
            {
                cmbmktfrm.Enabled = false;
                settlfromtbox.Enabled = false;
                tbcccmidbox.Enabled = false;
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
                cmbptbox.Enabled = false;

            }
            else if ((TransValue == "CM pool to pool") || (TransValue == "CM pool to pool(N)") || (TransValue == "CM pool to pool(E)"))
            {
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
            }
        }
        else if (TransValue == "Demat")
        {
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trMaketType")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherDP")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherCMBP")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherMarket")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trAcceptReject")).Attributes.Add("style", "display:none;");
            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdExecdt")).Attributes.Add("style", "display:none;");
            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdExecEditdt")).Attributes.Add("style", "display:none;");



            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trNoOfcertificate")).Attributes.Add("style", "display:inline;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trDispatchName")).Attributes.Add("style", "display:inline;");

            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockinStatustxt")).Attributes.Add("style", "display:inline;");
            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockinStatusdrp")).Attributes.Add("style", "display:inline;");

            // The lock-in remark row and the code cells are shown only when the selected lock-in
            // value is "Y". The lock-in combo must have a selection at this point.
            if (Convert.ToString(cmblockdrp.SelectedItem.Value) == "Y")
            {
                ((HtmlTableRow)Grid.FindEditFormTemplateControl("trLockinRemark")).Attributes.Add("style", "display:inline;");
                ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockincodetxt")).Attributes.Add("style", "display:inline;");
                ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockinCodetbox")).Attributes.Add("style", "display:inline;");
            }
            else
            {
                ((HtmlTableRow)Grid.FindEditFormTemplateControl("trLockinRemark")).Attributes.Add("style", "display:none;");
                ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockincodetxt")).Attributes.Add("style", "display:none;");
                ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdLockinCodetbox")).Attributes.Add("style", "display:none;");
            }

        }
        else
        {
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trNoOfcertificate")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trDispatchName")).Attributes.Add("style", "display:none;");

            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trLockinStatus")).Attributes.Add("style", "display:none;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trLockinRemark")).Attributes.Add("style", "display:none;");

            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trMaketType")).Attributes.Add("style", "display:inline;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherDP")).Attributes.Add("style", "display:inline;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherCMBP")).Attributes.Add("style", "display:inline;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trOtherMarket")).Attributes.Add("style", "display:inline;");
            ((HtmlTableRow)Grid.FindEditFormTemplateControl("trAcceptReject")).Attributes.Add("style", "display:inline;");
            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdExecdt")).Attributes.Add("style", "display:inline;");
            ((HtmlTableCell)Grid.FindEditFormTemplateControl("tdExecEditdt")).Attributes.Add("style", "display:inline;");

            // Shorter lists: all inputs are enabled, then the market types disable the from side
            // and the holder DP and client boxes. Off-Market disables the from side, the CM/BP box
            // and the whole to side. The off-market inter-depository type does the same and also
            // makes the CC/CM box read-only.
            CmbTran.ReadOnly = true;
            cmbmktfrm.Enabled = true;
            settlfromtbox.Enabled = true;
            cmbmktto.Enabled = true;
            settltobox.Enabled = true;
            cmbptbox.Enabled = true;

            dptbox.Enabled = true;
            clienttbox.Enabled = true;

            if ((TransValue == "Market(N)") || (TransValue == "Market(E)") || (TransValue == "On-Market") || (TransValue == "Market"))
            {
                cmbmktfrm.Enabled = false;
                settlfromtbox.Enabled = false;
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
            }
            if (TransValue == "Off-Market")
            {
                cmbmktfrm.Enabled = false;
                settlfromtbox.Enabled = false;
                cmbptbox.Enabled = false;
                cmbmktto.Enabled = false;
                settltobox.Enabled = false;

            }
            else if ((TransValue == "Inter-Depository(Mkt.)(N)") || (TransValue == "Inter-Depository(Mkt.)(E)"))
            {
                cmbmktfrm.Enabled = false;
                settlfromtbox.Enabled = false;
                dptbox.Enabled = false;
                clienttbox.Enabled = false;
            }
            else if (TransValue == "Inter-Depository(OffMkt.)")
            {

                cmbmktfrm.Enabled = false;
                settlfromtbox.Enabled = false;
                cmbptbox.Enabled = false;
                tbcccmidbox.ReadOnly = true;
                cmbmktto.Enabled = false;
                settltobox.Enabled = false;

            }

        }

        // values is rebuilt each time the form is created. Dictionary.Add throws on a repeated
        // key, so each path below adds each key once. An acceptance text of "Accept" or blank
        // leaves AcceptReject and RejectedUser empty. Any other text gives "R" with the entering
        // user. The reason is kept only for the exact text "Reject".
        values.Clear();
        values.Add("Trantype", TransValue);
        values.Add("RecordID", strRecordID);
        values.Add("ISIN", isinbox.Text.Split('[')[0]);
        values.Add("QTY", qty.Text);
        values.Add("TranDate", Convert.ToDateTime(tradedate.Value));
        values.Add("EntryProfileType", strEntryUserRole != null ? strEntryUserRole : string.Empty);
        values.Add("EntryUser", strEnteredBy != null ? strEnteredBy : string.Empty);
        values.Add("AcceptReject", (AccRej.Text == "Accept" || AccRej.Text == string.Empty) ? string.Empty : "R");
        values.Add("RejectedUser", (AccRej.Text == "Accept" || AccRej.Text == string.Empty) ? string.Empty : strEnteredBy);
        values.Add("RejectReason", (AccRej.Text == "Reject") ? Reason.Text : string.Empty);

        // Non-Demat rows get blank Demat keys plus the execution date. Demat rows get a null
        // ExecDate, which the update sends as SQL null.
        if (TransValue != "Demat")
        {
            values.Add("NoofCertificate", "");
            values.Add("DispatchDocID", "");
            values.Add("DispatchName", "");
            values.Add("DispatchDate", "");
            values.Add("LockinStatus", "");
            values.Add("LockinCode", "");
            values.Add("LockinRemark", "");
            values.Add("LockinExpirydate", null);
            values.Add("ExecDate", Convert.ToDateTime(dtexec.Value));
        }
        else
        {
            values.Add("ExecDate", null);
        }


        // The selected code, not the label, drives the mapping below.
        string STRDRP = CmbTran.SelectedItem.Value.ToString();

        // Outside NSDL, code "1" is the Demat item. This branch alone fills the certificate,
        // dispatch and lock-in keys and blanks every transfer key.
        if ((STRDRP == "1") && Session["dp"].ToString() == "CDSL")
        {
            values.Add("NoofCertificate", ((TextBox)Grid.FindEditFormTemplateControl("txtNoOfCertificate")).Text);
            values.Add("DispatchDocID", ((TextBox)Grid.FindEditFormTemplateControl("txtDispatchDocId")).Text);
            values.Add("DispatchName", ((TextBox)Grid.FindEditFormTemplateControl("txtDispatchName")).Text);

            // The editor text is split on '-' and its first two parts are swapped, so "a-b-c"
            // becomes "b-a-c" before Convert.ToDateTime parses it.
            values.Add("DispatchDate", Convert.ToDateTime(((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtDispatchDate")).Text.Split('-')[1] + "-" + ((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtDispatchDate")).Text.Split('-')[0] + "-" + ((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtDispatchDate")).Text.Split('-')[2]));
            values.Add("LockinStatus", ((ASPxComboBox)Grid.FindEditFormTemplateControl("drpLockinStatus")).SelectedItem.Value);

            if (((ASPxComboBox)Grid.FindEditFormTemplateControl("drpLockinStatus")).SelectedItem.Value.ToString() == "Y")
            {
                if (((TextBox)Grid.FindEditFormTemplateControl("txtLockinCode")).Text.Trim() != "")
                {
                    // Lock-in text of the form "label[code]" is reduced to what follows the first
                    // '[' minus its last character, so "Lock A[L1]" gives "L1".
                    values.Add("LockinCode", ((TextBox)Grid.FindEditFormTemplateControl("txtLockinCode")).Text.Trim().Split('[')[1].ToString().Substring(0, ((TextBox)Grid.FindEditFormTemplateControl("txtLockinCode")).Text.Trim().Split('[')[1].ToString().Length - 1));
                }
                else
                {
                    values.Add("LockinCode", "");
                }

                values.Add("LockinRemark", ((TextBox)Grid.FindEditFormTemplateControl("txtLockinRemark")).Text);

                if (((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtLockExpDate")).Text != "")
                {
                    values.Add("LockinExpirydate", Convert.ToDateTime(((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtLockExpDate")).Text.Split('-')[1] + "-" + ((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtLockExpDate")).Text.Split('-')[0] + "-" + ((ASPxDateEdit)Grid.FindEditFormTemplateControl("dtLockExpDate")).Text.Split('-')[2]));
                }
                else
                {
                    values.Add("LockinExpirydate", null);
                }
            }
            else
            {
                values.Add("LockinCode", "");
                values.Add("LockinRemark", "");
                values.Add("LockinExpirydate", null);
            }

            HiddenField hdnLockinCode = (HiddenField)Grid.FindEditFormTemplateControl("txtLockinCode_hidden");
            values.Add("CMBPID", "");
            values.Add("CCCMID", "");
            values.Add("OtherDPID", "");
            values.Add("CounterClientID", "");
            values.Add("OtherMarketType", "");
            values.Add("SettlementNoto", "");
            values.Add("NSDLDPID", "");
            values.Add("NSDLClientid", "");
            values.Add("NSDLSettlement", "");
            values.Add("CMID", "");
            values.Add("ClearingHouseID", "");
            values.Add("OtherClientID", "");
            values.Add("OtherDepositoryID", "");
            values.Add("OtherBenID", "");
            values.Add("MarketType", "");
            values.Add("SettlementFrom", "");
        }
        else if ((STRDRP == "1") || (STRDRP == "11") || (STRDRP == "12") || (STRDRP == "13"))
        {
            string strcmpid = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;
            string strcmtxt = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;
            string strclitxt = AspTextBoxText_Existbool(txtdpid) ? txtdpid.Text.Substring(0, 8) : string.Empty;

            // Eight-item list: fills every transfer key and returns early, so the shared keys
            // further down are not added a second time.
            if (CmbTran.Items.Count > 7)
            {
                values.Add("MarketType", cmbmktfrm.SelectedItem.ToString());
                values.Add("SettlementFrom", settlfromtbox.Text);
                if (Session["dp"].ToString() == "NSDL")
                {
                    values.Add("CMBPID", cmbptbox.Text);
                    values.Add("CCCMID", tbcccmidbox.Text);
                    values.Add("OtherDPID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : strclitxt);
                    values.Add("CounterClientID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : strclitxt);
                }
                else
                {
                    values.Add("CMBPID", "");
                    values.Add("CCCMID", strcmpid);
                    values.Add("OtherDPID", strcmtxt);
                    values.Add("CounterClientID", strcmpid + strcmtxt);
                }

                values.Add("OtherMarketType", cmbmktto.SelectedItem.Value.ToString());
                values.Add("SettlementNoto", hiddensettleto.Value != "" ? hiddensettleto.Value : settltobox.Text);
                values.Add("NSDLDPID", "");
                values.Add("NSDLClientid", "");
                values.Add("NSDLSettlement", "");
                values.Add("CMID", "");
                values.Add("ClearingHouseID", "");
                values.Add("OtherClientID", "");
                values.Add("OtherDepositoryID", "");
                values.Add("OtherBenID", "");
                return;
            }

            // Shorter list: the from-market keys are blank. NSDL takes the first eight characters
            // of the CM/BP box, and the counter client from the hidden DP field or the DP box
            // prefix. Because the other depository's "1" was handled above, only its codes "11",
            // "12" and "13" reach this branch.
            values.Add("MarketType", "");
            values.Add("SettlementFrom", "");
            if (Session["dp"].ToString() == "NSDL")
            {
                values.Add("CMBPID", (AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty));
                values.Add("CMID", "");
                values.Add("ClearingHouseID", "");
                values.Add("CounterClientID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : txtdpid.Text.Substring(0, 8));
            }
            else
            {
                values.Add("CMBPID", "");
                // Codes "11" and "12" take the first sixteen characters of the CM/BP box as the
                // counter client. Code "13" takes the CM id from its hidden field or the box text
                // before '[', and the clearing-house id from its hidden field or its box.
                if (STRDRP == "11" || STRDRP == "12")
                {
                    values.Add("CounterClientID", (AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 16) : string.Empty));
                    values.Add("CMID", "");
                    values.Add("ClearingHouseID", "");
                }
                else if (STRDRP == "13")
                {
                    values.Add("CounterClientID", "");
                    values.Add("CMID", hdnCMID.Value == string.Empty ? cmbptbox.Text.Substring(0, cmbptbox.Text.IndexOf("[")) : hdnCMID.Value.Trim());
                    values.Add("ClearingHouseID", hdnCHID.Value.Trim() == string.Empty ? CHBox.Text : hdnCHID.Value);

                }
            }
            // When the hidden BP-list code is empty, CCCMID falls back to the exchange prefix
            // taken from the exchange box.
            values.Add("CCCMID", hdnbplistcode.Value != "" ? hdnbplistcode.Value : strcmid);
            values.Add("OtherDPID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : txtdpid.Text);
            values.Add("OtherClientID", "");
            values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
            values.Add("SettlementNoto", hiddensettleto.Value != "" ? hiddensettleto.Value : settltobox.Text);
            values.Add("NSDLDPID", "");
            values.Add("NSDLClientid", "");
            values.Add("NSDLSettlement", "");

            values.Add("OtherDepositoryID", "");
            values.Add("OtherBenID", "");
        }
        else if (STRDRP == "2")
        {
            string strcmtxt = AspTextBoxText_Existbool(txtdpid) ? txtdpid.Text.Substring(0, 8) : string.Empty;
            string strclitxt = AspTextBoxText_Existbool(clienttbox) ? clienttbox.Text.Substring(0, 8) : string.Empty;
            if (CmbTran.Items.Count > 7)
            {
                values.Add("MarketType", ComboSelectedValue_Exist(cmbmktfrm));
                values.Add("SettlementFrom", settlfromtbox.Text);
                values.Add("OtherDPID", strcmtxt);
                values.Add("OtherBenID", strclitxt);
                values.Add("CounterClientID", strcmtxt + strclitxt);
                values.Add("CMBPID", "");
                values.Add("CCCMID", "");
                values.Add("OtherMarketType", "");
                values.Add("SettlementNoto", "");
            }
            else
            {
                values.Add("MarketType", "");
                values.Add("SettlementFrom", "");
                values.Add("CMBPID", "");
                values.Add("CCCMID", "");
                values.Add("OtherDPID", strcmtxt);
                values.Add("OtherBenID", strclitxt);
                values.Add("CounterClientID", strcmtxt + strclitxt);
                values.Add("OtherMarketType", "");
                values.Add("SettlementNoto", "");
            }
            values.Add("NSDLDPID", "");
            values.Add("NSDLClientid", "");
            values.Add("NSDLSettlement", "");
            values.Add("CMID", "");
            values.Add("ClearingHouseID", "");
            values.Add("OtherClientID", "");
            values.Add("OtherDepositoryID", "");
        }
        else if ((STRDRP == "31") || (STRDRP == "32") || (STRDRP == "3"))
        {

            string strothercd = AspTextBoxText_Existbool(txtdpid) ? txtdpid.Text.Substring(0, 8) : string.Empty;
            string strotherddp = "";
            string strddp = "";
            string strdp = "";
            // A hidden to-settlement value takes precedence over the typed box.
            string strsettlto = hiddensettleto.Value != "" ? hiddensettleto.Value : settltobox.Text;

            strdp = hdnbplistcode.Value != "" ? hdnbplistcode.Value : strcmid;
            if (Session["dp"].ToString() == "NSDL")
            {
                if (strdp == "12")
                    strotherddp = "IN001002";
                else if (strdp == "11")
                    strotherddp = "IN001150";
                else if (strdp == "13")
                    strotherddp = "IN001027";
                else
                    strotherddp = strdp;
            }
            else
            {
                if (strdp == "IN001002")
                    strddp = "12";
                else if (strdp == "IN001150")
                    strddp = "11";
                else if (strdp == "IN001027")
                    strddp = "13";
                else
                    strddp = strdp;
            }
            // The CM/BP box is read as two eight-character parts, so a non-empty box needs sixteen
            // characters. NSDL stores the parts as other DP and beneficiary, with their join as
            // the counter client. The other depository stores only the first part as CMBPID and
            // the settlement under NSDLSettlement. Both paths add a fixed other-depository literal
            // and return.
            if (CmbTran.Items.Count > 7)
            {
                string strcmid2 = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;
                string strcmid3 = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(8, 8) : string.Empty;
                string strcmid1 = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;

                values.Add("MarketType", ComboSelectedText_Exist(cmbmktfrm));
                values.Add("SettlementFrom", settlfromtbox.Text);
                if (Session["dp"].ToString() == "NSDL")
                {
                    values.Add("CMBPID", "");
                    values.Add("CCCMID", strotherddp);
                    values.Add("OtherDPID", strcmid2);
                    values.Add("OtherBenID", strcmid3);
                    values.Add("NSDLDPID", "");
                    values.Add("NSDLClientid", "");
                    values.Add("NSDLSettlement", "");
                    values.Add("SettlementNoto", strsettlto);
                    values.Add("CounterClientID", strcmid2 + strcmid3);
                    values.Add("ClearingHouseID", hdnCHID.Value);
                }
                else
                {
                    values.Add("CMBPID", strcmid1);
                    values.Add("CCCMID", strddp);
                    values.Add("OtherDPID", "");
                    values.Add("OtherBenID", "");
                    values.Add("NSDLDPID", "");
                    values.Add("NSDLClientid", "");
                    values.Add("NSDLSettlement", strsettlto);
                    values.Add("SettlementNoto", "");
                    values.Add("CounterClientID", "");
                    values.Add("ClearingHouseID", "");
                }

                values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
                values.Add("OtherDepositoryID", "IN000026");
                values.Add("CMID", "");
                values.Add("OtherClientID", "");
                return;
            }

            // Shorter list: the same split as above, except that the non-NSDL path also records
            // the holder DP as NSDLDPID, from the hidden field or the DP box prefix.
            string strcmid1a = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;
            string strcmid2a = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(8, 8) : string.Empty;
            values.Add("MarketType", "");
            values.Add("SettlementFrom", "");
            if (Session["dp"].ToString() == "NSDL")
            {
                values.Add("CCCMID", strotherddp);
                values.Add("OtherDPID", strcmid1a);
                values.Add("CMBPID", "");
                values.Add("OtherBenID", strcmid2a);
                values.Add("NSDLDPID", "");
                values.Add("NSDLClientid", "");
                values.Add("NSDLSettlement", "");
                values.Add("SettlementNoto", strsettlto);
                values.Add("CounterClientID", strcmid1a + strcmid2a);
                values.Add("ClearingHouseID", hdnCHID.Value);
            }
            else
            {
                values.Add("CCCMID", strddp);
                values.Add("OtherDPID", "");
                values.Add("CMBPID", strcmid1a);
                values.Add("OtherBenID", "");
                values.Add("NSDLDPID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : strothercd);
                values.Add("NSDLClientid", "");
                values.Add("NSDLSettlement", strsettlto);
                values.Add("CounterClientID", "");
                values.Add("ClearingHouseID", "");
                values.Add("SettlementNoto", "");
            }

            values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
            values.Add("OtherDepositoryID", "IN000026");
            values.Add("CMID", "");
            values.Add("OtherClientID", "");
        }
        else if (STRDRP == "4")
        {
            string strcmtxt = AspTextBoxText_Existbool(txtdpid) ? txtdpid.Text.Substring(0, 8) : string.Empty;
            string strclitxt = AspTextBoxText_Existbool(clienttbox) ? clienttbox.Text.Substring(0, 8) : string.Empty;
            if (CmbTran.Items.Count > 7)
            {


                values.Add("MarketType", ComboSelectedText_Exist(cmbmktfrm));
                values.Add("SettlementFrom", AspTextBoxText_Exist(settlfromtbox));
                values.Add("CMBPID", "");
                values.Add("CCCMID", "");
                if (Session["dp"].ToString() == "NSDL")
                {
                    values.Add("OtherDPID", strcmtxt);
                    values.Add("OtherBenID", strclitxt);
                    values.Add("CounterClientID", strcmtxt + strclitxt);
                    values.Add("NSDLDPID", "");
                    values.Add("NSDLClientid", "");
                }
                else
                {
                    values.Add("OtherDPID", "");
                    values.Add("OtherBenID", "");
                    values.Add("NSDLDPID", strcmtxt);
                    values.Add("NSDLClientid", strclitxt);
                    values.Add("CounterClientID", "");
                }
                values.Add("OtherMarketType", "");
                values.Add("SettlementNoto", "");
                values.Add("OtherDepositoryID", "IN000026");
                values.Add("NSDLSettlement", "");
                values.Add("ClearingHouseID", "");
                values.Add("CMID", "");
                values.Add("OtherClientID", "");
                return;
            }

            values.Add("MarketType", "");
            values.Add("SettlementFrom", "");
            values.Add("CMBPID", "");
            values.Add("CCCMID", "");
            if (Session["dp"].ToString() == "NSDL")
            {
                values.Add("OtherDPID", strcmtxt);
                values.Add("OtherBenID", strclitxt);
                values.Add("CounterClientID", strcmtxt + strclitxt);
                values.Add("NSDLDPID", "");
                values.Add("NSDLClientid", "");
            }
            else
            {
                values.Add("OtherDPID", "");
                values.Add("OtherBenID", "");
                values.Add("NSDLDPID", strcmtxt);
                values.Add("NSDLClientid", strclitxt);
                values.Add("CounterClientID", "");
            }

            values.Add("OtherMarketType", "");
            values.Add("SettlementNoto", "");
            values.Add("OtherDepositoryID", "");
            values.Add("NSDLSettlement", "");
            values.Add("CMID", "");
            values.Add("OtherClientID", "");
            values.Add("ClearingHouseID", "");
        }
        else if (STRDRP == "5")
        {
            // Inter-settlement: keys are added only when the eight-item list is showing. They come
            // from the CC/CM box and from both the market and settlement sides.
            if (CmbTran.Items.Count > 7)
            {

                values.Add("MarketType", ComboSelectedText_Exist(cmbmktfrm));
                values.Add("SettlementFrom", AspTextBoxText_Exist(settlfromtbox));
                values.Add("CMBPID", "");
                values.Add("CCCMID", AspxTextBoxText_Exist(tbcccmidbox));
                values.Add("OtherDPID", "");
                values.Add("OtherBenID", "");
                values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
                values.Add("SettlementNoto", AspTextBoxText_Exist(settltobox));
                values.Add("OtherDepositoryID", "");
                values.Add("NSDLSettlement", "");
                values.Add("CounterClientID", "");
                values.Add("NSDLDPID", "");
                values.Add("NSDLClientid", "");
                values.Add("CMID", "");
                values.Add("OtherClientID", "");
                values.Add("ClearingHouseID", "");
            }
        }
        else
        {
            // Delivery Out types keep only the CC/CM box and the to side, and the from side is
            // blank.
            if (STRDRP == "61" || STRDRP == "62")
            {
                if (CmbTran.Items.Count > 7)
                {
                    values.Add("MarketType", "");
                    values.Add("SettlementFrom", "");
                    values.Add("CMBPID", "");
                    values.Add("CCCMID", AspxTextBoxText_Exist(tbcccmidbox));
                    values.Add("OtherDPID", "");
                    values.Add("OtherBenID", "");
                    values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
                    values.Add("SettlementNoto", AspTextBoxText_Exist(settltobox));
                    values.Add("OtherDepositoryID", "");
                    values.Add("NSDLDPID", "");
                    values.Add("NSDLClientid", "");
                    values.Add("NSDLSettlement", "");
                    values.Add("CounterClientID", "");
                    values.Add("CMID", "");
                    values.Add("OtherClientID", "");
                    values.Add("ClearingHouseID", "");
                }
            }
            else
            {
                // Remaining codes, the pool-to-pool items: NSDL records the CM/BP prefix and the
                // holder DP, using the hidden value first. Otherwise the CM/BP box is split into
                // two eight-character parts, and the clearing-house id comes from its hidden
                // field.
                if (CmbTran.Items.Count > 7)
                {

                    string strcmid1 = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(0, 8) : string.Empty;
                    string strcmid2 = AspTextBoxText_Existbool(cmbptbox) ? cmbptbox.Text.Substring(8, 8) : string.Empty;
                    string strHolDp = AspTextBoxText_Existbool(txtdpid) ? txtdpid.Text.Substring(0, 8) : string.Empty;
                    string strHolclient = AspTextBoxText_Existbool(clienttbox) ? clienttbox.Text.Substring(0, 8) : string.Empty;

                    values.Add("MarketType", ComboSelectedText_Exist(cmbmktfrm));
                    values.Add("SettlementFrom", AspTextBoxText_Exist(settlfromtbox));
                    if (Session["dp"].ToString() == "NSDL")
                    {
                        values.Add("CMBPID", strcmid1);
                        values.Add("OtherDPID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : strHolDp);
                        values.Add("OtherBenID", "");
                        values.Add("CounterClientID", hdnotherddpid.Value != "" ? hdnotherddpid.Value : strHolDp);
                        values.Add("CMID", "");
                        values.Add("ClearingHouseID", "");

                    }
                    else
                    {
                        values.Add("CMBPID", "");
                        values.Add("OtherDPID", strcmid1);
                        values.Add("OtherBenID", strcmid2);
                        values.Add("CounterClientID", strcmid1 + strcmid2);
                        values.Add("CMID", "");
                        values.Add("ClearingHouseID", hdnCHID.Value);

                    }




                    values.Add("CCCMID", hdnbplistcode.Value != "" ? hdnbplistcode.Value : strcmid);
                    values.Add("OtherMarketType", ComboSelectedText_Exist(cmbmktto));
                    values.Add("SettlementNoto", hiddensettleto.Value != "" ? hiddensettleto.Value : AspTextBoxText_Exist(settltobox));
                    values.Add("OtherDepositoryID", "");
                    values.Add("NSDLDPID", "");
                    values.Add("NSDLClientid", "");
                    values.Add("NSDLSettlement", "");
                    values.Add("OtherClientID", "");
                }
            }
        }
    }

    /// <summary>
    /// Callback from the market-to combo, whose parameter has the form "value~KeyVal". Only the
    /// "KeyVal" form rebinds the list, using the transaction code saved in ViewState by the
    /// edit-form handler. A parameter without '~' throws IndexOutOfRangeException.
    /// </summary>
    protected void ComboMarketTypeTo_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        ASPxGridView Grid = GvMatchedRecord;
        ASPxComboBox cmbmktto = (ASPxComboBox)Grid.FindEditFormTemplateControl("ComboMarketTypeTo");
        string strOldSlipMarketType = this.ViewState["strTranTypeValue"].ToString();

        string strparameter = e.Parameter.ToString();

        string[] Param = strparameter.Split('~');
        if (Param[1] == "KeyVal")
        {
            DataTable DtbType = Fetch_MarketType(strOldSlipMarketType, Param[0]);
            BindCombo(cmbmktto, DtbType, "NsdlMarketType_Description", "NsdlMarketType_dpmcode");
        }
    }
    /// <summary>
    /// Saves the edited row by passing each entry of values to the update procedure, so the
    /// edit-form handler must have filled values earlier in this request. When at least one row
    /// changes, it cancels the grid's own update, closes the editor and runs the client
    /// OnEditUpdate(). When no row changes, none of that happens.
    /// </summary>
    protected void GvMatchedRecord_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
    {
        int RowAffected;
        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            using (SqlCommand Com = new SqlCommand("Update_DeliveryInstruction_Verification", Con))
            {
                Com.CommandType = CommandType.StoredProcedure;
                Com.Parameters.AddWithValue("@DP", Session["dp"].ToString());
                Com.Parameters.AddWithValue("@RecordID", values["RecordID"].ToString());
                Com.Parameters.AddWithValue("@MarketFromValue", values["MarketType"].ToString());
                Com.Parameters.AddWithValue("@SettlementFrom", values["SettlementFrom"].ToString());
                Com.Parameters.AddWithValue("@CMBPID", values["CMBPID"].ToString());
                Com.Parameters.AddWithValue("@Exchange", values["CCCMID"].ToString());
                Com.Parameters.AddWithValue("@OtherDPID", values["OtherDPID"].ToString());
                Com.Parameters.AddWithValue("@OtherClientID", values["OtherClientID"].ToString());
                Com.Parameters.AddWithValue("@MarketToValue", values["OtherMarketType"].ToString());
                Com.Parameters.AddWithValue("@SettlementTo", values["SettlementNoto"].ToString());
                Com.Parameters.AddWithValue("@ISIN", values["ISIN"].ToString());
                Com.Parameters.AddWithValue("@QTY", values["QTY"].ToString());
                Com.Parameters.AddWithValue("@TransactionDate", Convert.ToDateTime(values["TranDate"].ToString()));
                // Demat rows hold null here, so the execution date goes as SQL null. Otherwise the
                // stored DateTime is formatted and parsed back.
                if (values["ExecDate"] != null && values["ExecDate"] != (object)"")
                {
                    Com.Parameters.AddWithValue("@ExecutionDate", Convert.ToDateTime(values["ExecDate"].ToString()));
                }
                else
                {
                    Com.Parameters.AddWithValue("@ExecutionDate", System.Data.SqlTypes.SqlDateTime.Null);
                }

                Com.Parameters.AddWithValue("@CounterClientId", values["CounterClientID"].ToString());
                Com.Parameters.AddWithValue("@NSDLDPID", values["NSDLDPID"].ToString());
                Com.Parameters.AddWithValue("@NSDLClientid", values["NSDLClientid"].ToString());
                Com.Parameters.AddWithValue("@NSDLSettlement", values["NSDLSettlement"].ToString());
                Com.Parameters.AddWithValue("@EntryProfileType", values["EntryProfileType"].ToString());
                Com.Parameters.AddWithValue("@EntryUser", values["EntryUser"].ToString());
                Com.Parameters.AddWithValue("@CMID", values["CMID"].ToString());

                Com.Parameters.AddWithValue("@ClearingHouseID", values["ClearingHouseID"].ToString());
                // Blank or "Accept" becomes SQL null, so only rejected rows carry a value.
                Com.Parameters.Add("@AcceptReject", SqlDbType.VarChar).Value = (values["AcceptReject"].ToString() == string.Empty || values["AcceptReject"].ToString() == "Accept") ? System.Data.SqlTypes.SqlString.Null : (System.Data.SqlTypes.SqlString)values["AcceptReject"].ToString();
                // The rejecting user is sent as an int, so the entered-by text of a rejected row
                // must be numeric. A blank value sends SQL null.
                Com.Parameters.Add("@RejectedUser", SqlDbType.Int).Value = (values["RejectedUser"].ToString() == string.Empty || values["RejectedUser"].ToString() == "Accept") ? System.Data.SqlTypes.SqlInt32.Null : (System.Data.SqlTypes.SqlInt32)Convert.ToInt32(values["RejectedUser"].ToString());

                Com.Parameters.Add("@RejectedReason", SqlDbType.VarChar).Value = (values["RejectReason"].ToString() == string.Empty) ? System.Data.SqlTypes.SqlString.Null : (System.Data.SqlTypes.SqlString)values["RejectReason"].ToString();


                Com.Parameters.AddWithValue("@NoofCertificate", values["NoofCertificate"].ToString());
                Com.Parameters.AddWithValue("@DispatchDocID", values["DispatchDocID"].ToString());
                Com.Parameters.AddWithValue("@DispatchName", values["DispatchName"].ToString());
                // Convert.ToString turns a null entry into "", so a missing date becomes SQL null
                // instead of being parsed.
                Com.Parameters.AddWithValue("@DispatchDate", Convert.ToString(values["DispatchDate"]) == "" ? System.Data.SqlTypes.SqlDateTime.Null : (System.Data.SqlTypes.SqlDateTime)Convert.ToDateTime(values["DispatchDate"].ToString()));
                Com.Parameters.AddWithValue("@LockinStatus", values["LockinStatus"].ToString());
                Com.Parameters.AddWithValue("@LockinCode", values["LockinCode"].ToString());
                Com.Parameters.AddWithValue("@LockinRemark", values["LockinRemark"].ToString());
                Com.Parameters.AddWithValue("@LockinExpirydate", Convert.ToString(values["LockinExpirydate"]) == "" ? System.Data.SqlTypes.SqlDateTime.Null : (System.Data.SqlTypes.SqlDateTime)Convert.ToDateTime(values["LockinExpirydate"].ToString()));
                Com.Parameters.AddWithValue("@TransactionType", values["Trantype"].ToString());

                // The connection is open only around the single execute. If ExecuteNonQuery
                // throws, the using blocks still dispose it.
                Con.Open();
                RowAffected = Com.ExecuteNonQuery();
                Con.Close();
            }
        }
        if (RowAffected > 0)
        {
            e.Cancel = true;
            GvMatchedRecord.CancelEdit();
            ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "OnEditUpdate()", true);
        }
    }

    protected void CheckBoxListExCtrl1_SelectedIndexChanged(object sender, EventArgs e)
    { }

    protected void GvMatchedRecord_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        string strParameter = e.Parameters;
        string[] XMLBuild = strParameter.Split('|');//'SlipsList

        string XMLValue = XMLBuild[1];
        string[] SlipList = XMLValue.Split(',');

        if (SlipList.Length > 0)
        {
            // The command is in the last list entry, for example "...~SlipNumber".
            string Params = SlipList[SlipList.Length - 1];
            string Params2 = Params.Split('~')[1];
            if (Params2 == "SlipNumber")
            {
                string _strSlipValues1 = SlipList[0];
                string _VerSlipType1 = _strSlipValues1.Split('~')[0];
                string[] _VerSlipType2 = _VerSlipType1.Split(',');
                string LengthChk = _VerSlipType2[0];
                string[] strTemp;
                // Only an entry that contains '+' is treated as slip data, and each such entry
                // must split into at least four parts.
                if (LengthChk.Split('+').Length > 1)
                {
                    DataSet Ds = new DataSet();
                    Ds.Tables.Add("Update_NsdlOffline");
                    Ds.Tables[0].Columns.Add("SlipNumber", typeof(String));
                    Ds.Tables[0].Columns.Add("SlipType", typeof(String));
                    Ds.Tables[0].Columns.Add("BenID", typeof(String));
                    Ds.Tables[0].Columns.Add("DPID", typeof(String));
                    foreach (string s in _VerSlipType2)
                    {
                        strTemp = s.Split('+');
                        Ds.Tables[0].Rows.Add(strTemp[0], strTemp[1], strTemp[2], strTemp[3]);
                    }
                    try
                    {
                        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
                        {
                            using (SqlCommand Com = new SqlCommand("Verify_DeliveryInstruction_Verification ", Con))
                            {
                                Com.CommandType = CommandType.StoredProcedure;
                                // GetXml writes one Update_NsdlOffline element per row, with one
                                // child element per column.
                                Com.Parameters.AddWithValue("@doc", Ds.GetXml());
                                Com.Parameters.AddWithValue("@WhichDP", Session["dp"].ToString());
                                Com.Parameters.AddWithValue("@VerifierUserID", Session["userid"].ToString());
                                Com.Parameters.AddWithValue("@WhichQuery", "VerifyAll");
                                Com.Parameters.AddWithValue("@EntryUserRole", string.Empty);

                                Con.Open();
                                int RowAffected = Com.ExecuteNonQuery();
                                // Success clears Session["strSlipValue"] and runs the full reload,
                                // so the grid and slip list show the new state.
                                if (RowAffected > 0)
                                {
                                    ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Successfully Verified.')", true);
                                    Session["strSlipValue"] = null;
                                    Load_Matched_UnMatchedRecord_InGrids();
                                }
                                else
                                {
                                    ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Some Problem to Verify Record.')", true);
                                }
                                Con.Close();
                            }
                        }
                    }
                    catch
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Some Problem Occurred Please Try Again.')", true);
                    }
                }
            }
            // Verify-all ignores the posted slips and sends every row of DtAllSlipVerifiy, reading
            // the '+'-joined slip value from its third column. The && test touches the table only
            // when this command was sent.
            if (Params2 == "VerifyAllRecord" && DtAllSlipVerifiy.Rows.Count > 0)
            {
                DataSet Ds = new DataSet();
                Ds.Tables.Add("Update_NsdlOffline");
                Ds.Tables[0].Columns.Add("SlipNumber", typeof(String));
                Ds.Tables[0].Columns.Add("SlipType", typeof(String));
                Ds.Tables[0].Columns.Add("BenID", typeof(String));
                Ds.Tables[0].Columns.Add("DPID", typeof(String));

                string[] StrTemp;
                foreach (DataRow dw in DtAllSlipVerifiy.Rows)
                {
                    StrTemp = dw[2].ToString().Split('+');
                    Ds.Tables[0].Rows.Add(StrTemp[0], StrTemp[1], StrTemp[2], StrTemp[3]);
                }

                try
                {
                    using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
                    {
                        using (SqlCommand Com = new SqlCommand("Verify_DeliveryInstruction_Verification ", Con))
                        {
                            Com.CommandType = CommandType.StoredProcedure;
                            Com.Parameters.AddWithValue("@doc", Ds.GetXml());
                            Com.Parameters.AddWithValue("@WhichDP", Session["dp"].ToString());
                            Com.Parameters.AddWithValue("@VerifierUserID", Session["userid"].ToString());
                            Com.Parameters.AddWithValue("@WhichQuery", "VerifyAll");
                            Com.Parameters.AddWithValue("@EntryUserRole", string.Empty);

                            Con.Open();
                            int RowAffected = Com.ExecuteNonQuery();
                            if (RowAffected > 0)
                            {
                                ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Successfully Verified.')", true);
                                Session["strSlipValue"] = null;
                                Load_Matched_UnMatchedRecord_InGrids();
                            }
                            else
                            {
                                ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Some Problem to Verify Record.')", true);
                            }
                            Con.Close();
                        }
                    }
                }
                catch
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Some Problem Occurred Please Try Again.')", true);
                }
            }
            /***** Reenter Slip ***/

            if (Params2 == "ReEnterSlip")
            {
                // The entry user role is the third '~' part of the last entry.
                string _VerSlipTypeEntryUser = SlipList[SlipList.Length - 1];
                string _VerSlipTypeEntryUser1 = _VerSlipTypeEntryUser.Split('~')[2];

                string _strSlipValues1 = SlipList[0];//'GetValue from Array
                string _VerSlipType1 = _strSlipValues1.Split('~')[0];
                string[] _VerSlipType2 = _VerSlipType1.Split(',');
                string LengthChk = _VerSlipType2[0];
                string[] StrTemp;

                if (LengthChk.Split('+').Length > 1)
                {
                    DataSet Ds = new DataSet();
                    Ds.Tables.Add("Update_NsdlOffline");
                    Ds.Tables[0].Columns.Add("SlipNumber", typeof(String));
                    Ds.Tables[0].Columns.Add("SlipType", typeof(String));
                    Ds.Tables[0].Columns.Add("BenID", typeof(String));
                    Ds.Tables[0].Columns.Add("DPID", typeof(String));

                    foreach (string s in _VerSlipType2)
                    {
                        StrTemp = s.Split('+');
                        Ds.Tables[0].Rows.Add(StrTemp[0], StrTemp[1], StrTemp[2], StrTemp[3]);
                    }
                    try
                    {
                        DataSet ReEnterDATADs = new DataSet();
                        using (SqlConnection Con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
                        {
                            using (SqlCommand Com = new SqlCommand("Verify_DeliveryInstruction_Verification ", Con))
                            {
                                Com.CommandType = CommandType.StoredProcedure;
                                Com.Parameters.AddWithValue("@doc", Ds.GetXml());
                                Com.Parameters.AddWithValue("@WhichDP", Session["dp"].ToString());
                                Com.Parameters.AddWithValue("@VerifierUserID", Session["userid"].ToString());
                                Com.Parameters.AddWithValue("@WhichQuery", "ReEnterSlip");
                                Com.Parameters.AddWithValue("@EntryUserRole", _VerSlipTypeEntryUser1);
                                using (SqlDataAdapter DatasetDa = new SqlDataAdapter(Com))
                                {
                                    ReEnterDATADs.Clear();
                                    DatasetDa.Fill(ReEnterDATADs);
                                    // When the procedure returns slip rows, the first row of its
                                    // second table supplies the slip type, slip number and user id
                                    // for the XML file. The grid is reloaded either way, and no
                                    // success alert is shown on this path.
                                    if (ReEnterDATADs.Tables[0].Rows.Count > 0)
                                    {
                                        AddDataToXMLFile(ReEnterDATADs, ReEnterDATADs.Tables[1].Rows[0][0].ToString(), ReEnterDATADs.Tables[1].Rows[0][1].ToString(), ReEnterDATADs.Tables[1].Rows[0][2].ToString());
                                    }
                                    Load_Matched_UnMatchedRecord_InGrids();
                                }
                            }
                        }
                    }
                    catch
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Some Problem Occurred Please Try Again.')", true);
                    }
                }
            }


        }
    }


    /// <summary>
    /// Writes the first table of Ds as XML under ../Documents. The name is built from the slip-type
    /// label, slip number, user id and a depository suffix, so type "8", number "S1" and user "U7"
    /// under NSDL give "Off Market_S1_U7nsdl". The table is renamed "Transaction" first so its rows
    /// are written under that element name. A type code outside "1" to "13" leaves the label null,
    /// Trim then throws, and the calling callback's catch shows the generic alert.
    /// </summary>
    private void AddDataToXMLFile(DataSet Ds, string SlipType, string SlipNumber, string UserID)
    {
        string strSlipType = null;
        DataSet offlinexmlDs = new DataSet();
        offlinexmlDs.Tables.Add();


        switch (SlipType)
        {
            case "1":
                strSlipType = "Combined Instruction Slips";
                break;
            case "2":
                strSlipType = "Combined Instruction Slips (CM)";
                break;
            case "3":
                strSlipType = "Inter-Settlement";
                break;
            case "4":
                strSlipType = "Delivery out [CM-Payin]";
                break;
            case "5":
                strSlipType = "Delivery Out [CM Payout]";
                break;
            case "6":
                strSlipType = "Pool-To-Pool Transfers";
                break;
            case "7":
                strSlipType = "On Market";
                break;
            case "8":
                strSlipType = "Off Market";
                break;
            case "9":
                strSlipType = "Inter-Depository";
                break;
            case "10":
                strSlipType = "Pledge Hypothecation";
                break;
            case "11":
                strSlipType = "SLB Instructions";
                break;
            case "12":
                strSlipType = "Demat Request Forms";
                break;
            case "13":
                strSlipType = "Remat Request Forms";
                break;
            default:
                strSlipType = null;
                break;
        }
        string FileName = null;
        if (Session["dp"].ToString() == "NSDL")
        {
            FileName = "../Documents/" + strSlipType.Trim() + "_" + SlipNumber.Trim() + "_" + UserID.Trim() + "nsdl";
        }
        else
        {
            FileName = "../Documents/" + strSlipType.Trim() + "_" + SlipNumber.Trim() + "_" + UserID.Trim() + "cdsl";
        }

        Ds.Tables[0].TableName = "Transaction";
        Ds.Tables[0].WriteXml(Server.MapPath(FileName));

    }
    #region Html edit

    /// <summary>
    /// Colours data rows. Rejected rows get red text, and accepted rows without a verification time
    /// get black. Any other row that has a verification time gets green, and the rest keep the
    /// default. The second cell is then recoloured by IsHighValue: 1 gives red with "High Value
    /// Slip", any other positive value gives blue with "Dormant Ac Slip", and zero or less gives
    /// black with "Normal Slip".
    /// </summary>
    protected void GvMatchedRecord_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Header, footer and other non-data rows have no row values to read.
        if (e.RowType != DevExpress.Web.ASPxGridView.GridViewRowType.Data) return;

        int visibleindex = e.VisibleIndex;



        if (GvMatchedRecord.GetRowValues(visibleindex, "AcceptReject").ToString() == "Reject")
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                e.Row.Cells[i].Style.Add("color", "Red");
            }
        }
        else if (GvMatchedRecord.GetRowValues(visibleindex, "AcceptReject").ToString() == "Accept" && GvMatchedRecord.GetRowValues(visibleindex, "VerifyDateTime").ToString().Trim() == string.Empty)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                e.Row.Cells[i].Style.Add("color", "Black");
            }
        }
        else if (GvMatchedRecord.GetRowValues(visibleindex, "VerifyDateTime").ToString().Trim() != string.Empty)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                e.Row.Cells[i].Style.Add("color", "Green");
            }
        }

        // IsHighValue is parsed from its text, so the column must hold a number that fits Int16.
        Int16 highvalue = Convert.ToInt16(GvMatchedRecord.GetRowValues(visibleindex, "IsHighValue").ToString());

        if (highvalue > 0)
        {
            if (highvalue == 1)
            {
                e.Row.Cells[1].Style.Add("color", "Red");
                e.Row.Cells[1].ToolTip = "High Value Slip";
            }
            else
            {
                e.Row.Cells[1].Style.Add("color", "Blue");
                e.Row.Cells[1].ToolTip = "Dormant Ac Slip";
            }
        }
        else
        {
            e.Row.Cells[1].Style.Add("color", "Black");
            e.Row.Cells[1].ToolTip = "Normal Slip";
        }





    }
    #endregion Html edit
    /// <summary>
    /// Stores the new date so a fresh visit restores it, then runs the full reload for that date.
    /// </summary>
    protected void dtentrydate_ValueChanged(object sender, EventArgs e)
    {
        Session["VerificationDate"] = ((dtentrydate.Value).ToString());
        Load_Matched_UnMatchedRecord_InGrids();
    }
    /// <summary>
    /// Rebinds only the grid for the chosen filter. This bind replaces the one Page_Load made
    /// earlier in the same request.
    /// </summary>
    protected void CmbRecordChoser_SelectedIndexChanged(object sender, EventArgs e)
    {
        Load_SelectedRecord_InGrids();
    }
    /// <summary>
    /// Only the value "P" in the hidden export field produces the PDF.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (hdnExportValue.Value == "P")
        {
            CreateCrystalReport();
        }
    }
    /// <summary>
    /// Stores the date and reloads with the filter that was posted. The chooser is reset to its
    /// first entry only after that load, so the reset applies to later loads.
    /// </summary>
    protected void btnshow1_Click(object sender, EventArgs e)
    {
        Session["VerificationDate"] = ((dtentrydate.Value).ToString());
        Load_Matched_UnMatchedRecord_InGrids();
        CmbRecordChoser.SelectedIndex = 0;
    }
    /// <summary>
    /// Reloads when editing is cancelled, so the grid shows stored data again.
    /// </summary>
    protected void GvMatchedRecord_CancelRowEditing(object sender, DevExpress.Web.Data.ASPxStartRowEditingEventArgs e)
    {
        Load_Matched_UnMatchedRecord_InGrids();
    }
    protected void GvMatchedRecord_RowUpdated(object sender, DevExpress.Web.Data.ASPxDataUpdatedEventArgs e)
    {
    }
    /// <summary>
    /// For lock-in status "Y", the code, remark and expiry date must all be present. Missing items
    /// are reported one at a time, in that order. Convert.ToString gives "" for a null expiry date,
    /// so a missing date is caught. Rows with any other lock-in status pass.
    /// </summary>
    protected void GvMatchedRecord_RowValidating(object sender, DevExpress.Web.Data.ASPxDataValidationEventArgs e)
    {
        if (values["LockinStatus"].ToString() == "Y")
        {
            if (Convert.ToString(values["LockinCode"]) == "")
            {
                e.RowError = "Please enter Lockin Code";
                return;
            }
            if (Convert.ToString(values["LockinRemark"]) == "")
            {
                e.RowError = "Please enter Lockin Remark";
                return;
            }
            if (Convert.ToString(values["LockinExpirydate"]) == "")
            {
                e.RowError = "Please enter Lockin Expiry Date";
                return;
            }
        }
    }
    #endregion
}
