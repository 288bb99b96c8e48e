// Stand-in for DevExpress's ASP.NET controls, written from the page's calls: text box, date edit and combo box as plain inputs posting back.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web
{
    // Base of the editors: renders one form field named by UniqueID, and a client object when ClientInstanceName is set.
    public abstract class ASPxEditBase : WebControl, IPostBackDataHandler
    {
        public string ClientInstanceName { get; set; }
        public bool AutoPostBack { get; set; }
        public bool ReadOnly { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected void RenderField(HtmlTextWriter w, string tag)
        {
            AddAttributesToRender(w);
            w.AddAttribute("name", UniqueID);
            if (AutoPostBack) w.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, ""));
            w.RenderBeginTag(tag);
        }

        protected void RenderInput(HtmlTextWriter w, string value)
        {
            w.AddAttribute("value", value);
            if (ReadOnly) w.AddAttribute("readonly", "readonly");
            RenderField(w, "input");
            w.RenderEndTag();
            RenderClient(w, "");
        }

        protected void RenderClient(HtmlTextWriter w, string members)
        {
            // The client object has only GetValue (and PerformCallback on the combo box), far
            // fewer members than DevExpress's client objects.
            if (ClientInstanceName != null) w.Write("<script>var " + ClientInstanceName + "={GetValue:function(){return document.getElementById('"
                + ClientID + "').value}" + members + "};</script>");
        }

        public abstract bool LoadPostData(string postDataKey, NameValueCollection postCollection);
        public virtual void RaisePostDataChangedEvent() { }
    }
}

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxTextBox : DevExpress.Web.ASPxEditBase
    {
        public string Text { get { return (string)ViewState["t"] ?? ""; } set { ViewState["t"] = value; } }

        public override bool LoadPostData(string key, NameValueCollection post)
        {
            if (post[key] != null) Text = post[key];
            return false;
        }

        protected override void Render(HtmlTextWriter w) { RenderInput(w, Text); }
    }

    public class ASPxDateEdit : DevExpress.Web.ASPxEditBase
    {
        public event EventHandler ValueChanged;
        public string EditFormatCustomString { get; set; }
        /// <summary>
        /// MinDate is stored but never checked, so earlier dates are accepted, unlike DevExpress's
        /// date edit, which keeps the value at or after it.
        /// </summary>
        public DateTime MinDate { get; set; }
        public object Value { get { return ViewState["d"]; } set { ViewState["d"] = value is DateTime ? value : null; } }
        public DateTime Date { get { return Value is DateTime ? (DateTime)Value : DateTime.MinValue; } set { Value = value; } }
        public string Text { get { return Value is DateTime ? Date.ToString(EditFormatCustomString ?? "d") : ""; } }

        public override bool LoadPostData(string key, NameValueCollection post)
        {
            string s = post[key];
            if (s == null) return false;
            object old = Value;
            DateTime d;
            if (s.Trim() == "") Value = null;
            else if (DateTime.TryParseExact(s.Trim(), EditFormatCustomString ?? "d", null, DateTimeStyles.None, out d)) Value = d;
            return !Equals(old, Value);
        }

        public override void RaisePostDataChangedEvent() { if (ValueChanged != null) ValueChanged(this, EventArgs.Empty); }

        protected override void Render(HtmlTextWriter w) { RenderInput(w, Text); }
    }

    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text) { Text = text; }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
        public override string ToString() { return Text; }
        internal string Key { get { return Convert.ToString(Value ?? Text); } }
    }

    public class ListEditItemCollection : List<ListEditItem>
    {
        public ListEditItem FindByValue(object value) { return Find(i => Equals(i.Key, Convert.ToString(value))); }
    }

    public class ListBoxColumn
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public Unit Width { get; set; }
    }

    // Holds only this request's items; the selection is an item's value (posted, or set), so it applies once that item is there.
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxComboBox : DevExpress.Web.ASPxEditBase, IPostBackEventHandler
    {
        readonly ListEditItemCollection items = new ListEditItemCollection();
        readonly List<ListBoxColumn> columns = new List<ListBoxColumn>();
        string key;
        int index = -1;

        public event EventHandler SelectedIndexChanged;
        public event EventHandler<CallbackEventArgsBase> Callback;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }
        public List<ListBoxColumn> Columns { get { return columns; } }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public object DataSource { get; set; }

        public int SelectedIndex
        {
            get { return key != null ? items.FindIndex(i => i.Key == key) : index < items.Count ? index : -1; }
            set { index = value; key = value >= 0 && value < items.Count ? items[value].Key : null; }
        }
        public ListEditItem SelectedItem { get { int i = SelectedIndex; return i < 0 ? null : items[i]; } }
        public string Text
        {
            get { return SelectedItem == null ? "" : SelectedItem.Text; }
            set { int i = items.FindIndex(x => x.Text == value); if (i >= 0) SelectedIndex = i; }
        }

        public override void DataBind()
        {
            base.DataBind();
            items.Clear();
            // Only a DataTable or a DataSet's first table fills the list; any other source leaves
            // it empty, whereas DevExpress binds any IEnumerable source.
            DataTable t = DataSource as DataTable ?? (DataSource is DataSet ? ((DataSet)DataSource).Tables[0] : null);
            if (t == null) return;
            string tf = TextField ?? (columns.Count > 0 ? columns[0].FieldName : ValueField);
            foreach (DataRow r in t.Rows) items.Add(new ListEditItem(Convert.ToString(r[tf]), r[ValueField ?? tf]));
        }

        public override bool LoadPostData(string k, NameValueCollection post)
        {
            if (post[k] == null) return false;
            key = post[k];
            return key != (string)ViewState["k"];
        }

        public override void RaisePostDataChangedEvent() { if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty); }

        public void RaisePostBackEvent(string arg)
        {
            if (arg.StartsWith("CB:") && Callback != null) Callback(this, new CallbackEventArgsBase(arg.Substring(3)));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ViewState["k"] = SelectedItem == null ? "" : SelectedItem.Key;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (ReadOnly && IsEnabled) w.AddAttribute("disabled", "disabled");
            RenderField(w, "select");
            int s = SelectedIndex;
            if (s < 0) w.Write("<option value=\"\"></option>");
            for (int i = 0; i < items.Count; i++)
                w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(items[i].Key) + (i == s ? "\" selected=\"selected\">" : "\">")
                    + HttpUtility.HtmlEncode(items[i].Text) + "</option>");
            w.RenderEndTag();
            // PerformCallback here posts the whole page back and raises Callback in that postback;
            // in DevExpress it is a callback that refreshes only the combo box without a page
            // postback.
            RenderClient(w, ",PerformCallback:function(p){__doPostBack('" + UniqueID + "','CB:'+p)}");
        }
    }
}
