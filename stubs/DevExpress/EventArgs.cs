// Stand-in for DevExpress's ASP.NET controls, written from the page's calls: the event arguments its handlers take.
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses
{
    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataValidationEventArgs : EventArgs { public string RowError { get; set; } }
    public class ASPxDataUpdatingEventArgs : CancelEventArgs { }
    public class ASPxDataUpdatedEventArgs : EventArgs { }
    public class ASPxStartRowEditingEventArgs : CancelEventArgs { }
}

namespace DevExpress.Web.ASPxGridView
{
    public enum GridViewRowType { Data }

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        public ASPxGridViewTableRowEventArgs(int visibleIndex, TableRow row) { VisibleIndex = visibleIndex; Row = row; }
        /// <summary>
        /// Always Data here; DevExpress also raises HtmlRowCreated for header, footer and other
        /// kinds of row, each with its own RowType.
        /// </summary>
        public GridViewRowType RowType { get { return GridViewRowType.Data; } }
        public int VisibleIndex { get; private set; }
        public TableRow Row { get; private set; }
    }

    public class ASPxGridViewEditFormEventArgs : EventArgs { }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }
}
