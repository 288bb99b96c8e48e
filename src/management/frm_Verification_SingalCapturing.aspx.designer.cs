// Designer partial of frm_Verification_SingalCapturing.aspx: the top-level controls of the markup that the code-behind names.
public partial class management_frm_Verification_SingalCapturing
{
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView GvMatchedRecord;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CmbRecordChoser;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CmbSlip;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtentrydate;
    protected global::System.Web.UI.WebControls.HiddenField hdnDPSessionValue;
    protected global::System.Web.UI.WebControls.HiddenField hdnExportValue;
    protected global::System.Web.UI.WebControls.HiddenField hdnotherddpid;
    protected global::System.Web.UI.WebControls.HiddenField hiddensettleto;
    protected global::System.Web.UI.WebControls.HiddenField hdnCMID;
    protected global::System.Web.UI.WebControls.HiddenField hdnCHID;
    protected global::System.Web.UI.WebControls.HiddenField hdnbplistcode;
    protected global::System.Web.UI.WebControls.Button btnshow1;
    protected global::System.Web.UI.WebControls.Button Button1;
}
