// Stand-in for the wider back office's sign-in: fills the session the page reads from what the user enters.
using System.Web;
using System.Web.SessionState;

namespace SignIn
{
    public class SignInHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            if (req.HttpMethod == "POST")
            {
                context.Session["userid"] = req.Form["userid"];
                context.Session["LastCompany"] = req.Form["LastCompany"];
                context.Session["usersegid"] = req.Form["usersegid"];
                context.Session["Segmentname"] = req.Form["Segmentname"];
                context.Response.Redirect("management/frm_Verification_SingalCapturing.aspx");
                return;
            }
            context.Session.Clear();
            context.Response.ContentType = "text/html";
            context.Response.Write("<html><body><h3>Sign in (stand-in)</h3><form method='post' action='SignIn.aspx'>"
                + "User id <input name='userid' value='2'/><br/>Company <input name='LastCompany' value='COR0000001'/><br/>"
                + "Segment id <input name='usersegid' value='1'/><br/>Depository <select name='Segmentname'>"
                + "<option>NSDL</option><option>CDSL</option></select><br/><input type='submit' id='signin' value='Sign in'/>"
                + "</form></body></html>");
        }
    }
}
