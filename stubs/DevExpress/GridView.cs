// Stand-in for DevExpress's ASP.NET controls, written from the page's calls: the grid as a plain HTML table with an edit form template, posting back.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView
{
    public class GridViewColumn { public string Caption { get; set; } }
    public class GridViewCommandColumn : GridViewColumn { }
    public class GridViewDataTextColumn : GridViewColumn { public string FieldName { get; set; } }

    public class GridViewTemplates
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewEditFormTemplateContainer))]
        public ITemplate EditForm { get; set; }
    }

    // The edit form's naming container; its DataItem is the editing row, so <%# Eval("Field") %> binds to it.
    public class GridViewEditFormTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public object DataItem { get; set; }
        public int DataItemIndex { get; set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    // Posts back with __doPostBack(UniqueID, 'EDIT:i' | 'UPDATE' | 'CANCEL' | 'CB:<parameters>'); the editing row index
    // travels in a hidden field named UniqueID, so it is known before Page_Load binds the grid.
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : WebControl, INamingContainer, IPostBackDataHandler, IPostBackEventHandler
    {
        readonly List<GridViewColumn> columns = new List<GridViewColumn>();
        readonly GridViewTemplates templates = new GridViewTemplates();
        readonly List<TableRow> rows = new List<TableRow>();
        DataTable table;
        GridViewEditFormTemplateContainer form;
        string rowError;

        public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
        public event EventHandler<ASPxGridViewEditFormEventArgs> HtmlEditFormCreated;
        public event EventHandler<ASPxDataValidationEventArgs> RowValidating;
        public event EventHandler<ASPxDataUpdatingEventArgs> RowUpdating;
        public event EventHandler<ASPxDataUpdatedEventArgs> RowUpdated;
        public event EventHandler<ASPxStartRowEditingEventArgs> CancelRowEditing;
        public event EventHandler<ASPxGridViewCustomCallbackEventArgs> CustomCallback;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridViewColumn> Columns { get { return columns; } }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewTemplates Templates { get { return templates; } }
        public string ClientInstanceName { get; set; }
        public object DataSource { get; set; }
        public int EditingRowVisibleIndex { get; private set; } = -1;

        public object GetRowValues(int visibleIndex, string fieldName) { return table.Rows[visibleIndex][fieldName]; }
        public Control FindEditFormTemplateControl(string id) { return form == null ? null : form.FindControl(id); }
        public void CancelEdit() { EditingRowVisibleIndex = -1; form = null; rowError = null; Controls.Clear(); }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            table = DataSource as DataTable ?? (DataSource is DataSet ? ((DataSet)DataSource).Tables[0] : null);
            rows.Clear();
            int n = table == null ? 0 : table.Rows.Count;
            if (EditingRowVisibleIndex >= n) CancelEdit();
            // Every row is built and later rendered at once with no pager, whereas DevExpress's
            // grid shows 10 rows per page by default.
            for (int i = 0; i < n; i++)
            {
                TableRow tr = new TableRow();
                foreach (GridViewColumn c in columns)
                {
                    TableCell td = new TableCell();
                    GridViewDataTextColumn dc = c as GridViewDataTextColumn;
                    // The command column gets only an Edit link; DevExpress shows whichever
                    // command buttons the column enables.
                    if (dc == null) td.Text = "<a href=\"javascript:__doPostBack('" + UniqueID + "','EDIT:" + i + "')\">Edit</a>";
                    else
                    {
                        td.Attributes["data-field"] = dc.FieldName;
                        td.Text = HttpUtility.HtmlEncode(Format(table.Rows[i][dc.FieldName]));
                    }
                    tr.Cells.Add(td);
                }
                rows.Add(tr);
                if (HtmlRowCreated != null) HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs(i, tr));
            }
            if (EditingRowVisibleIndex >= 0 && form == null) CreateForm(false);
        }

        static string Format(object v)
        {
            if (!(v is DateTime)) return Convert.ToString(v);
            DateTime d = (DateTime)v;
            // Dates are fixed to day-month-year, with the time added only when it is not midnight;
            // DevExpress formats cells by the column's display format or the current culture.
            return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm:ss");
        }

        // Data-binds the form only when it is first opened, so what the user posted later survives.
        void CreateForm(bool bind)
        {
            Controls.Clear();
            form = new GridViewEditFormTemplateContainer { ID = "ef", DataItemIndex = EditingRowVisibleIndex,
                DataItem = table.DefaultView[EditingRowVisibleIndex] };
            if (templates.EditForm != null) templates.EditForm.InstantiateIn(form);
            Controls.Add(form);
            if (bind) form.DataBind();
        }

        void RaiseEditFormCreated()
        {
            if (form != null && HtmlEditFormCreated != null) HtmlEditFormCreated(this, new ASPxGridViewEditFormEventArgs());
        }

        public bool LoadPostData(string key, NameValueCollection post)
        {
            int i;
            EditingRowVisibleIndex = int.TryParse(post[key], out i) ? i : -1;
            return EditingRowVisibleIndex >= 0;
        }

        // Runs after the form's controls were created (Page_Load's DataBind) and filled from the post (second pass).
        public void RaisePostDataChangedEvent() { RaiseEditFormCreated(); }

        public void RaisePostBackEvent(string arg)
        {
            if (arg.StartsWith("CB:"))
            {
                // CustomCallback is raised during a full page postback here; in DevExpress it
                // comes from a callback that re-renders only the grid.
                if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(arg.Substring(3)));
            }
            else if (arg.StartsWith("EDIT:"))
            {
                int i = int.Parse(arg.Substring(5));
                if (table == null || i >= table.Rows.Count) return;
                EditingRowVisibleIndex = i;
                rowError = null;
                CreateForm(true);
                RaiseEditFormCreated();
            }
            else if (arg == "UPDATE" && form != null)
            {
                ASPxDataValidationEventArgs v = new ASPxDataValidationEventArgs();
                if (RowValidating != null) RowValidating(this, v);
                rowError = v.RowError;
                if (!string.IsNullOrEmpty(rowError)) return;
                ASPxDataUpdatingEventArgs u = new ASPxDataUpdatingEventArgs();
                if (RowUpdating != null) RowUpdating(this, u);
                if (u.Cancel) return;
                if (RowUpdated != null) RowUpdated(this, new ASPxDataUpdatedEventArgs());
                CancelEdit();
            }
            else if (arg == "CANCEL")
            {
                if (CancelRowEditing != null) CancelRowEditing(this, new ASPxStartRowEditingEventArgs());
                CancelEdit();
            }
        }


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ScriptManager.GetCurrent(Page) == null) new StartupScripts().Attach(Page);
        }

        // Mono's ScriptManager.RegisterStartupScript drops the script when the page has no ScriptManager (.NET's falls
        // back to ClientScript); this one, never rendered, lets what the page registers there reach the browser.
        class StartupScripts : ScriptManager
        {
            public void Attach(Page page) { Page = page; OnInit(EventArgs.Empty); }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected override void Render(HtmlTextWriter w)
        {
            string pb = "function(a){__doPostBack('" + UniqueID + "',a)}";
            if (ClientInstanceName != null) w.Write("<script>var " + ClientInstanceName + "={post:" + pb + ",PerformCallback:function(p){this.post('CB:'+p)},"
                + "StartEditRow:function(i){this.post('EDIT:'+i)},UpdateEdit:function(){this.post('UPDATE')},"
                + "CancelEdit:function(){this.post('CANCEL')}};</script>");
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" value=\"" + EditingRowVisibleIndex + "\"/>");
            AddAttributesToRender(w);
            w.RenderBeginTag("table");
            w.RenderBeginTag("tr");
            foreach (GridViewColumn c in columns)
            {
                w.RenderBeginTag("th");
                w.WriteEncodedText(c.Caption ?? "");
                w.RenderEndTag();
            }
            w.RenderEndTag();
            if (rows.Count == 0) w.Write("<tr><td colspan=\"" + columns.Count + "\">No data to display</td></tr>");
            for (int i = 0; i < rows.Count; i++)
            {
                if (i != EditingRowVisibleIndex) { rows[i].RenderControl(w); continue; }
                w.Write("<tr><td colspan=\"" + columns.Count + "\">");
                form.RenderControl(w);
                if (!string.IsNullOrEmpty(rowError))
                    w.Write("<div class=\"rowerror\" style=\"color:Red\">" + HttpUtility.HtmlEncode(rowError) + "</div>");
                w.Write("</td></tr>");
            }
            w.RenderEndTag();
        }
    }
}
