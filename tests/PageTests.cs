/*
 * Runs each page job end to end through PageClient: sign-in per depository string, reloading the
 * grid by date and record chooser, opening, saving and cancelling the edit form, refilling a list
 * by callback, verifying one or all slips, sending a slip back for re-entry, exporting a PDF and
 * the lookup handler. Small regex helpers pull a grid cell, the edit form, a select's options or a
 * slip's key out of the last Html. Assertions read that Html, the last Body and headers, a written
 * Documents file and pdftotext output.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

// Each job of the page, as a user runs it through the browser, on the sample data of db/sample.sql.
// Slips are shared out so that no test changes one that another reads.
public class PageTests
{
    /// <summary>
    /// Returns the cell markup up to the slip number, or an empty string when the slip is not in
    /// the grid, which the tests use as "not listed".
    /// </summary>
    static string Cell(string html, string slip) => Regex.Match(html, @"<td[^>]*data-field=""SlipNumber""[^>]*>" + slip + "<").Value;
    /// <summary>
    /// Cuts the edit form from its Transaction Type row to the Cancel button; empty when no form is
    /// open.
    /// </summary>
    static string Form(string html) => Regex.Match(html, @"<table>\s*<tr>\s*<td>Transaction Type.*?id=""btnCancel""", RegexOptions.Singleline).Value;
    /// <summary>
    /// The name is escaped because edit-form fields contain $.
    /// </summary>
    static string Options(string html, string name) => Regex.Match(html, @"<select[^>]*name=""" + Regex.Escape(name) + @"""[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
    static void Edit(PageClient c, string slip) =>
        c.PostBack("GvMatchedRecord", "EDIT:" + Regex.Matches(c.Html, @"data-field=""SlipNumber""[^>]*>(\w+)<").Select(m => m.Groups[1].Value).ToList().IndexOf(slip));
    /// <summary>
    /// Reads the CmbSlip option whose value starts with the slip and a plus; that whole value is
    /// the key the Verify and ReEnter callbacks send, and it is empty once the slip is no longer
    /// offered.
    /// </summary>
    static string SlipValue(PageClient c, string slip) => Regex.Match(Options(c.Html, "CmbSlip"), @"value=""(" + slip + @"\+[^""]+)""").Groups[1].Value;

    [Theory]
    [InlineData("NSDL", "N1002", "N1003")]
    [InlineData("CDSL", "C2002", "C2003")]
    public void SigningInOpensTodaysSlipsColouredWithTheSlipsToVerify(string dp, string highValue, string dormant)
    {
        // Without a session (it expired), the page still answers and sends the browser back to sign in.
        Assert.Contains("<script>SignOff();</script>", new PageClient().Send(new HttpRequestMessage(HttpMethod.Get, PageClient.PagePath)));
        var c = PageClient.SignIn(dp);
        // The high-value cell must carry its title and red style, the dormant one blue, with title
        // before style in the tag.
        Assert.Matches(@"title=""High Value Slip""[^>]*style=""color:Red;""", Cell(c.Html, highValue));
        Assert.Matches(@"title=""Dormant Ac Slip""[^>]*style=""color:Blue;""", Cell(c.Html, dormant));
        Assert.NotEqual("", SlipValue(c, highValue));
    }

    [Fact]
    public void TheDateShowAndTheRecordChooserReloadTheGrid()
    {
        var c = PageClient.SignIn("NSDL");
        // The date box is its own event target; moving to yesterday must leave the grid empty.
        c.PostBack("dtentrydate", "", new() { ["dtentrydate"] = DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy") });
        Assert.Contains("No data to display", c.Html);
        // Show goes as a field with an empty target, as a submit button would, and today's date is
        // restored.
        c.PostBack("", "", new() { ["btnshow1"] = "Show", ["dtentrydate"] = DateTime.Today.ToString("dd-MM-yyyy") });
        Assert.NotEqual("", Cell(c.Html, "N1002"));
        // Each tuple is a chooser value, a slip it must list and a slip it must leave out; "none"
        // matches no slip, so that row checks only its listed slip.
        var shown = new[] { ("0", "N1002", "N1005"), ("1", "N1005", "none"), ("2", "N1002", "N1004"), ("3", "N1004", "N1002"), ("4", "N1002", "N1005") };
        foreach (var (choice, listed, left) in shown)
        {
            c.PostBack("CmbRecordChoser", "", new() { ["CmbRecordChoser"] = choice });
            Assert.NotEqual("", Cell(c.Html, listed));
            Assert.Equal("", Cell(c.Html, left));
        }
    }

    [Fact]
    public void AnNsdlMarketSlipOpensInTheEditFormWithItsListsAndBoxes()
    {
        var c = PageClient.SignIn("NSDL");
        Edit(c, "N1002");
        var form = Form(c.Html);
        Assert.Contains(@"value=""INE009A01021""", form);
        var types = Options(form, "GvMatchedRecord$ef$ComboTranType");
        Assert.Equal(5, Regex.Matches(types, "<option").Count);
        // Attribute order inside the option is not fixed, so both orders are accepted.
        Assert.Matches(@"selected[^>]*value=""1""|value=""1""[^>]*selected", types);
        Assert.Contains("NSE Trade for Trade", Options(form, "GvMatchedRecord$ef$ComboMarketTypeTo"));
        // The DP id box must come disabled while the CM BP id box stays editable.
        Assert.Matches(@"name=""GvMatchedRecord\$ef\$txtdpid""[^>]*disabled", form);
        Assert.DoesNotMatch(@"name=""GvMatchedRecord\$ef\$txtcmbpid""[^>]*disabled", form);
    }

    [Fact]
    public void ACdslDematSlipOpensWithItsDispatchAndLockinFields()
    {
        var c = PageClient.SignIn("CDSL");
        Edit(c, "C2006");
        var form = Form(c.Html);
        Assert.Contains(@"value=""Registrar Pvt Ltd""", form);
        Assert.Contains(@"value=""IPO Lock-in[L1]""", form);
        // Row ids carry a numeric suffix; for this slip the market type row is hidden and the
        // dispatch row shown.
        Assert.Matches(@"id=""[^""]*trMaketType_\d+""[^>]*display:none", form);
        Assert.Matches(@"id=""[^""]*trDispatchName_\d+""[^>]*display:inline", form);
    }

    [Fact]
    public void AnEditSavedReachesTheDatabaseAndALockinWithoutCodeShowsTheRowError()
    {
        var c = PageClient.SignIn("NSDL");
        c.PostBack("CmbRecordChoser", "", new() { ["CmbRecordChoser"] = "1" });
        Edit(c, "N1001");
        // Only the quantity is overridden; every other edit-form field goes back as scraped.
        c.PostBack("GvMatchedRecord", "UPDATE", new() { ["GvMatchedRecord$ef$txtqty"] = "77" });
        Assert.Contains("OnEditUpdate()", c.Html);
        c.PostBack("", "", new() { ["btnshow1"] = "Show" });
        // Newlines are stripped because . does not cross lines without Singleline; the grid shows
        // the quantity with three decimals.
        Assert.Matches(@">N1001<.*?data-field=""Quantity""[^>]*>77\.000<", c.Html.Replace("\n", ""));

        var d = PageClient.SignIn("CDSL");
        Edit(d, "C2006");
        // An empty lockin code must keep the form open with the row error, and CANCEL then closes
        // it, so Form finds nothing.
        d.PostBack("GvMatchedRecord", "UPDATE", new() { ["GvMatchedRecord$ef$txtLockinCode"] = "" });
        Assert.Contains("Please enter Lockin Code", d.Html);
        d.PostBack("GvMatchedRecord", "CANCEL");
        Assert.Equal("", Form(d.Html));
    }

    [Fact]
    public void TheMarketTypeToListRefillsThroughItsCallback()
    {
        var c = PageClient.SignIn("CDSL");
        Edit(c, "C2002");
        Assert.Contains("NSE Rolling", Options(c.Html, "GvMatchedRecord$ef$ComboMarketTypeTo"));
        // The callback argument is posted as the list's event argument; the refilled options
        // replace the earlier ones.
        c.PostBack("GvMatchedRecord$ef$ComboMarketTypeTo", "CB:11~KeyVal");
        var to = Options(c.Html, "GvMatchedRecord$ef$ComboMarketTypeTo");
        Assert.Contains("BSE Auction", to);
        Assert.DoesNotContain("NSE Rolling", to);
    }

    [Fact]
    public void VerifyingTheChosenSlipVerifiesItAndAVerifiedOneIsRefused()
    {
        var c = PageClient.SignIn("NSDL");
        // The Verify argument joins the command, the slip's CmbSlip key and a field name; a
        // verified slip drops out of the grid.
        c.PostBack("GvMatchedRecord", "CB:Verify|" + SlipValue(c, "N1001") + "~SlipNumber");
        Assert.Contains("alert('Successfully Verified.')", c.Html);
        Assert.Equal("", Cell(c.Html, "N1001"));
        // N1005 is sent with a hand-written key and must get the failure alert.
        c.PostBack("GvMatchedRecord", "CB:Verify|N1005+9+10000004+IN300126~SlipNumber");
        Assert.Contains("alert('Some Problem to Verify Record.')", c.Html);
    }

    [Fact]
    public void VerifyAllVerifiesTheListedSlips()
    {
        var c = PageClient.SignIn("CDSL");
        c.PostBack("CmbRecordChoser", "", new() { ["CmbRecordChoser"] = "3" });
        Assert.NotEqual("", SlipValue(c, "C2004"));
        // VerifyAll sends no key and acts on the slips listed under chooser 3, so C2004 leaves the
        // slip list.
        c.PostBack("GvMatchedRecord", "CB:VerifyAll|~VerifyAllRecord");
        Assert.Contains("alert('Successfully Verified.')", c.Html);
        Assert.Equal("", SlipValue(c, "C2004"));
    }

    [Fact]
    public void ASlipSentBackForReentryLeavesTheListAndLandsInDocuments()
    {
        var file = Path.Combine(PageClient.Root, "src", "Documents", "Off Market_C2001_1cdsl");
        // Deleted first so the read below proves this run wrote the file.
        File.Delete(file);
        var c = PageClient.SignIn("CDSL");
        c.PostBack("GvMatchedRecord", "CB:ReEnter|" + SlipValue(c, "C2001") + "~ReEnterSlip~Operator");
        Assert.Equal("", Cell(c.Html, "C2001"));
        Assert.Contains("<SlipNumber>C2001</SlipNumber>", File.ReadAllText(file));
    }

    [Theory]
    [InlineData("NSDL", "N1002")]
    [InlineData("CDSL", "C2002")]
    public void ExportDownloadsThePdfOfTheDaysSlips(string dp, string slip)
    {
        var c = PageClient.SignIn(dp);
        string page = c.Html;
        // Each export closes its report: more exports than the report engine's 75 jobs still download.
        for (int i = 0; i <= 75; i++)
        {
            // Html is reset to the signed-in page each time, so Fields scrapes that form and not
            // the previous PDF bytes decoded as text.
            c.Html = page;
            c.PostBack("", "", new() { ["Button1"] = "Export to PDF", ["hdnExportValue"] = "P" });
        }
        // The last export's bytes go to a temp file for pdftotext, whose text is read from
        // standard output.
        var pdf = Path.GetTempFileName();
        File.WriteAllBytes(pdf, c.Body);
        Assert.Contains(dp + "VerificationTransaction.pdf", c.Response.Content.Headers.ContentDisposition.ToString());
        var text = Process.Start(new ProcessStartInfo("pdftotext", $"{pdf} -") { RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
        Assert.Contains("Sample Securities Ltd[1]", text);
        Assert.Contains(slip, text);
    }

    [Fact]
    public void TheCmBpLookupOffersMatchesWithTheirExchange()
    {
        var c = PageClient.SignIn("NSDL");
        c.Send(new HttpRequestMessage(HttpMethod.Get, "management/Lookup.ashx?kind=Searchcmbpid&q=XYZ"));
        // The lookup answers in plain text with |-separated entries; only the start of the reply
        // is checked.
        Assert.StartsWith("IN556688[XYZ Securities Ltd]|IN556688[XYZ Securities Ltd]|IN001150|", c.Html);
    }
}
