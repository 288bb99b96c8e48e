<%@ Page Language="C#" Inherits="management_frm_Verification_SingalCapturing" %>
<%@ Register Assembly="DevExpress.Web.StandIn" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="DevExpress.Web.StandIn" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Verification of Single Capturing</title>
<style type="text/css">#GvMatchedRecord { border-collapse: collapse; } #GvMatchedRecord > tbody > tr > td, #GvMatchedRecord > tbody > tr > th { border: 1px solid #bbb; padding: 2px 6px; }</style>
<script type="text/javascript" src="Lookup.js"></script>
<script type="text/javascript">
function height() { if (window.frameElement) window.frameElement.style.height = document.body.scrollHeight + 'px'; }
function SignOff() { window.top.location.href = '../SignIn.aspx'; }
function OnEditUpdate() { alert('The slip was saved.'); document.getElementById('btnshow1').click(); }
function ChosenSlip() { var v = CmbSlip.GetValue(); if (!v) alert('Please choose a slip.'); return v; }
function VerifySlip() { var v = ChosenSlip(); if (v) GvMatchedRecord.PerformCallback('Verify|' + v + '~SlipNumber'); }
function VerifyAll() { GvMatchedRecord.PerformCallback('VerifyAll|~VerifyAllRecord'); }
function ReEnterSlip() {
    var v = ChosenSlip(), role = '';
    if (!v) return;
    var cells = document.querySelectorAll('#GvMatchedRecord td[data-field=SlipNumber]');
    for (var i = 0; i < cells.length; i++)
        if (cells[i].textContent == v.split('+')[0]) {
            role = cells[i].parentNode.querySelector('td[data-field=EntryUserRole]').textContent;
            break;
        }
    GvMatchedRecord.PerformCallback('ReEnter|' + v + '~ReEnterSlip~' + role);
}
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:HiddenField ID="hdnDPSessionValue" runat="server" />
<asp:HiddenField ID="hdnExportValue" runat="server" />
<asp:HiddenField ID="hdnotherddpid" runat="server" />
<asp:HiddenField ID="hiddensettleto" runat="server" />
<asp:HiddenField ID="hdnCMID" runat="server" />
<asp:HiddenField ID="hdnCHID" runat="server" />
<asp:HiddenField ID="hdnbplistcode" runat="server" />
<table>
<tr>
  <td>Entry Date</td>
  <td><dxe:ASPxDateEdit ID="dtentrydate" runat="server" EditFormatCustomString="dd-MM-yyyy" AutoPostBack="True" OnValueChanged="dtentrydate_ValueChanged" /></td>
  <td><asp:Button ID="btnshow1" runat="server" Text="Show" OnClick="btnshow1_Click" /></td>
  <td>Show</td>
  <td><dxe:ASPxComboBox ID="CmbRecordChoser" runat="server" SelectedIndex="0" AutoPostBack="True" OnSelectedIndexChanged="CmbRecordChoser_SelectedIndexChanged">
    <Items>
      <dxe:ListEditItem Text="Matched Records" Value="0" />
      <dxe:ListEditItem Text="All Records" Value="1" />
      <dxe:ListEditItem Text="Accepted Records" Value="2" />
      <dxe:ListEditItem Text="Rejected Records" Value="3" />
      <dxe:ListEditItem Text="Not Verified Records" Value="4" />
    </Items>
  </dxe:ASPxComboBox></td>
  <td><asp:Button ID="Button1" runat="server" Text="Export to PDF" OnClientClick="document.getElementById('hdnExportValue').value='P';" OnClick="Button1_Click" /></td>
</tr>
<tr>
  <td>Slip</td>
  <td><dxe:ASPxComboBox ID="CmbSlip" runat="server" ClientInstanceName="CmbSlip" /></td>
  <td colspan="4">
    <input type="button" id="btnVerify" value="Verify" onclick="VerifySlip()" />
    <input type="button" id="btnVerifyAll" value="Verify All" onclick="VerifyAll()" />
    <input type="button" id="btnReEnter" value="Re-Enter" onclick="ReEnterSlip()" />
  </td>
</tr>
</table>
<dxwgv:ASPxGridView ID="GvMatchedRecord" runat="server" ClientInstanceName="GvMatchedRecord"
  OnHtmlRowCreated="GvMatchedRecord_HtmlRowCreated"
  OnHtmlEditFormCreated="GvMatchedRecord_HtmlEditFormCreated" OnRowUpdating="GvMatchedRecord_RowUpdating"
  OnRowUpdated="GvMatchedRecord_RowUpdated" OnRowValidating="GvMatchedRecord_RowValidating"
  OnCancelRowEditing="GvMatchedRecord_CancelRowEditing" OnCustomCallback="GvMatchedRecord_CustomCallback">
  <Columns>
    <dxwgv:GridViewCommandColumn Caption=" " />
    <dxwgv:GridViewDataTextColumn FieldName="SlipNumber" Caption="Slip No." />
    <dxwgv:GridViewDataTextColumn FieldName="ClientID" Caption="Client ID" />
    <dxwgv:GridViewDataTextColumn FieldName="TransactionType" Caption="Transaction Type" />
    <dxwgv:GridViewDataTextColumn FieldName="ISIN" Caption="ISIN" />
    <dxwgv:GridViewDataTextColumn FieldName="Quantity" Caption="Quantity" />
    <dxwgv:GridViewDataTextColumn FieldName="TransactionDate" Caption="Trans. Date" />
    <dxwgv:GridViewDataTextColumn FieldName="ExecutionDate" Caption="Exec. Date" />
    <dxwgv:GridViewDataTextColumn FieldName="AcceptReject" Caption="Accept/Reject" />
    <dxwgv:GridViewDataTextColumn FieldName="EnteredBy" Caption="Entered By" />
    <dxwgv:GridViewDataTextColumn FieldName="EntryUserRole" Caption="Entry Role" />
    <dxwgv:GridViewDataTextColumn FieldName="VerifyDateTime" Caption="Verified At" />
  </Columns>
  <Templates>
    <EditForm>
<table>
<tr>
  <td>Transaction Type</td><td><dxe:ASPxComboBox ID="ComboTranType" runat="server" /></td>
  <td>ISIN</td><td><asp:TextBox ID="txtisin" runat="server" Text='<%# Eval("ISIN") %>' /></td>
</tr>
<tr>
  <td>Quantity</td><td><dxe:ASPxTextBox ID="txtqty" runat="server" Text='<%# Eval("Quantity") %>' /></td>
  <td>Transaction Date</td><td><dxe:ASPxDateEdit ID="dttran" runat="server" EditFormatCustomString="dd-MM-yyyy" Value='<%# Eval("TransactionDate") %>' /></td>
</tr>
<tr>
  <td id="tdExecdt" runat="server">Execution Date</td>
  <td id="tdExecEditdt" runat="server"><dxe:ASPxDateEdit ID="dtexec" runat="server" EditFormatCustomString="dd-MM-yyyy" Value='<%# Eval("ExecutionDate") %>' /></td>
  <td>Record ID</td><td><dxe:ASPxTextBox ID="txtid" runat="server" ReadOnly="True" Text='<%# Eval("ID") %>' /></td>
</tr>
<tr id="trMaketType" runat="server">
  <td runat="server">Market Type</td><td runat="server"><dxe:ASPxComboBox ID="ComboMktfrm" runat="server" /></td>
  <td runat="server">Settlement From</td><td runat="server"><asp:TextBox ID="txtsettfrm" runat="server" Text='<%# Eval("SettlementFrom") %>' /></td>
</tr>
<tr id="trOtherDP" runat="server">
  <td runat="server">Other DP ID</td><td runat="server"><asp:TextBox ID="txtdpid" runat="server" Text='<%# Eval("OtherDPID") %>' /></td>
  <td runat="server">Other Client ID</td><td runat="server"><asp:TextBox ID="txtclientid" runat="server" Text='<%# Eval("OtherBenID") %>' /></td>
</tr>
<tr id="trOtherCMBP" runat="server">
  <td runat="server">CM BP ID</td><td runat="server"><asp:TextBox ID="txtcmbpid" runat="server" Text='<%# Eval("CMBPID") %>' /></td>
  <td runat="server">CC/CM ID, Exchange</td><td runat="server"><dxe:ASPxTextBox ID="txtCCCMID" runat="server" Text='<%# Eval("CCCMID") %>' />
    <dxe:ASPxTextBox ID="txtExchange" runat="server" Text='<%# Eval("Exchange") %>' /></td>
</tr>
<tr id="trOtherMarket" runat="server">
  <td runat="server">Market Type To</td><td runat="server"><dxe:ASPxComboBox ID="ComboMarketTypeTo" runat="server" ClientInstanceName="ComboMarketTypeTo" OnCallback="ComboMarketTypeTo_Callback" /></td>
  <td runat="server">Settlement To, CH ID</td><td runat="server"><asp:TextBox ID="txtSettlementto" runat="server" Text='<%# Eval("SettlementTo") %>' />
    <dxe:ASPxTextBox ID="txtCHID" runat="server" Text='<%# Eval("CHID") %>' /></td>
</tr>
<tr id="trAcceptReject" runat="server">
  <td runat="server">Accept/Reject</td><td runat="server"><dxe:ASPxTextBox ID="txtAcceptReject" runat="server" ReadOnly="True" Text='<%# Eval("AcceptReject") %>' /></td>
  <td runat="server">Reject Reason</td><td runat="server"><asp:TextBox ID="txtRejectReason" runat="server" Text='<%# Eval("RejectReason") %>' /></td>
</tr>
<tr id="trNoOfcertificate" runat="server">
  <td runat="server">No. of Certificates</td><td runat="server"><asp:TextBox ID="txtNoOfCertificate" runat="server" Text='<%# Eval("CdslOffline_NoOfCertificate") %>' /></td>
  <td runat="server">Dispatch Doc ID</td><td runat="server"><asp:TextBox ID="txtDispatchDocId" runat="server" Text='<%# Eval("CdslOffline_DispatchDocID") %>' /></td>
</tr>
<tr id="trDispatchName" runat="server">
  <td runat="server">Dispatch Name</td><td runat="server"><asp:TextBox ID="txtDispatchName" runat="server" Text='<%# Eval("CdslOffline_DispatchName") %>' /></td>
  <td runat="server">Dispatch Date</td><td runat="server"><dxe:ASPxDateEdit ID="dtDispatchDate" runat="server" EditFormatCustomString="dd-MM-yyyy" Value='<%# Eval("CdslOffline_DispatchDate") %>' /></td>
</tr>
<tr id="trLockinStatus" runat="server">
  <td id="tdLockinStatustxt" runat="server">Lock-in Status</td>
  <td id="tdLockinStatusdrp" runat="server"><dxe:ASPxComboBox ID="drpLockinStatus" runat="server" AutoPostBack="True" /></td>
  <td id="tdLockincodetxt" runat="server">Lock-in Code</td>
  <td id="tdLockinCodetbox" runat="server"><asp:TextBox ID="txtLockinCode" runat="server" Text='<%# Eval("CdslOffline_LockinCode") %>' />
    <asp:HiddenField ID="txtLockinCode_hidden" runat="server" /></td>
</tr>
<tr id="trLockinRemark" runat="server">
  <td runat="server">Lock-in Remark</td><td runat="server"><asp:TextBox ID="txtLockinRemark" runat="server" Text='<%# Eval("CdslOffline_LockinRemark") %>' /></td>
  <td runat="server">Lock-in Expiry Date</td><td runat="server"><dxe:ASPxDateEdit ID="dtLockExpDate" runat="server" EditFormatCustomString="dd-MM-yyyy" Value='<%# Eval("CdslOffline_LockinExpiryDate") %>' /></td>
</tr>
<tr>
  <td>Entered By, Role</td><td><dxe:ASPxTextBox ID="txtEnteredby" runat="server" ReadOnly="True" Text='<%# Eval("EnteredBy") %>' />
    <dxe:ASPxTextBox ID="txtEntryUserRole" runat="server" ReadOnly="True" Text='<%# Eval("EntryUserRole") %>' /></td>
  <td>Source CC/CM ID</td><td><dxe:ASPxTextBox ID="txtSourceCCCMID" runat="server" ReadOnly="True" Text='<%# Eval("SourceCCCMID") %>' /></td>
</tr>
<tr>
  <td colspan="4"><a id="btnUpdate" href="javascript:GvMatchedRecord.UpdateEdit()">Update</a>
    <a id="btnCancel" href="javascript:GvMatchedRecord.CancelEdit()">Cancel</a></td>
</tr>
</table>
    </EditForm>
  </Templates>
</dxwgv:ASPxGridView>
</form>
</body>
</html>
