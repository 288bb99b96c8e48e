/*
 * Drives the page over HTTP for the tests. SignIn posts a sign-in form on a fresh client whose
 * cookie container keeps the session. Send stores each response's bytes, text and message and
 * fails the test on a non-success status. PostBack scrapes the last Html into form fields with
 * Fields, sets the event target and argument plus any overrides, and posts them to the page. Each
 * call overwrites the shared Html, Body and Response, and test parallelization is off for the
 * assembly, so tests never run against the server at the same time.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A browser's part in the tests: signs in through the stand-in, keeps the cookie and posts the page's form back.
public class PageClient
{
    public const string Site = "http://127.0.0.1:8080/";
    public const string PagePath = "management/frm_Verification_SingalCapturing.aspx";
    /// <summary>
    /// One handler with its own cookie container per instance, so each PageClient holds a separate
    /// session; relative paths resolve against Site.
    /// </summary>
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site) };
    /// <summary>
    /// Four folder levels up from the test binaries; tests join src/Documents onto it.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    public string Html = "";
    public byte[] Body;
    public HttpResponseMessage Response;

    public static PageClient SignIn(string dp)
    {
        var c = new PageClient();
        c.Send(new HttpRequestMessage(HttpMethod.Post, "SignIn.aspx") { Content = new FormUrlEncodedContent(new Dictionary<string, string>
            { ["userid"] = "2", ["LastCompany"] = "COR0000001", ["usersegid"] = "1", ["Segmentname"] = dp }) });
        // A successful sign-in lands on the grid, so its name must appear in the Html or the test
        // fails here.
        Assert.Contains("GvMatchedRecord", c.Html);
        return c;
    }

    public string Send(HttpRequestMessage request)
    {
        Response = http.Send(request);
        // .Result blocks, keeping Send synchronous; Body keeps the raw bytes for binary downloads
        // such as a PDF, while Html decodes them as UTF-8 whatever the charset.
        Body = Response.Content.ReadAsByteArrayAsync().Result;
        Html = System.Text.Encoding.UTF8.GetString(Body);
        // The body is the failure message, so an error page shows in the test output.
        Assert.True(Response.IsSuccessStatusCode, Html);
        return Html;
    }

    // The form's fields as the browser would send them: inputs with their values, and each select's chosen option.
    public Dictionary<string, string> Fields()
    {
        var f = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string name = Attr(m.Value, "name"), type = Attr(m.Value, "type") ?? "text";
            // Buttons are skipped, and a checkbox or radio counts only when the text checked
            // appears anywhere in its tag.
            if (name == null || type is "submit" or "button" or "image" || (type is "checkbox" or "radio" && !m.Value.Contains("checked")))
                continue;
            // A later input with the same name overwrites an earlier one; a missing value
            // attribute sends an empty string.
            f[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
        }
        foreach (Match m in Regex.Matches(Html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            // Only the first option marked selected counts; a select with none is sent as an empty
            // string.
            var chosen = Regex.Match(m.Groups[2].Value, @"<option\b[^>]*selected[^>]*>");
            if (Attr(m.Groups[1].Value, "name") is string name)
                f[name] = chosen.Success ? WebUtility.HtmlDecode(Attr(chosen.Value, "value") ?? "") : "";
        }
        return f;
    }

    public string PostBack(string target, string argument = "", Dictionary<string, string> change = null)
    {
        var f = Fields();
        f["__EVENTTARGET"] = target;
        f["__EVENTARGUMENT"] = argument;
        // Overrides go last, so they can replace scraped fields or the event pair.
        foreach (var kv in change ?? new()) f[kv.Key] = kv.Value;
        return Send(new HttpRequestMessage(HttpMethod.Post, PagePath) { Content = new FormUrlEncodedContent(f) });
    }

    static string Attr(string tag, string name)
    {
        // Only double- or single-quoted values match, so an unquoted attribute gives null; the
        // first match in the tag wins.
        var m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
        // Group 2 holds a double-quoted value, group 3 a single-quoted one.
        return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
    }
}
