/*
 * Drives the trustee picker control without a web host. A subclass builds the controls the view
 * declares, starts a session, gives the control an uninitialized Page and runs Page_Load. Tests
 * then invoke the private grid callback by reflection and read back both the DataTable bound to
 * the grid and the HTML written. The five callback parameters are the search text, the domain, and
 * include flags for repository users, domain users and groups. The icon page is run the same way
 * on a temporary folder of GIF files whose contents are their own names, so the response body
 * shows which file was served.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ComponentArt.Web.UI;
using Obnevio.WebAccess;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The trustee picker through its own load and callback handler, on the seeded Corporate
    /// repository and directory, and the icon TrusteeIcon.aspx serves per query.
    /// </summary>
    public class TrusteeTests
    {
        /// <summary>
        /// Non-public instance members: used to reach the private callback handler and the page
        /// fields set by reflection.
        /// </summary>
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The picker with the controls its view declares, after a page's first load.</summary>
        private class Picker : TrusteePickerCtrl.TrusteePickerCtrl
        {
            public string Output;

            public Picker()
            {
                // Puts a fresh request with an in-process session into HttpContext.Current for the
                // control's load and callback.
                WebSession.Start("");
                DDSearchDomain = new DropDownList();
                userGridCallback = new CallBack();
                userGrid = new Grid();
                userGrid.Levels.Add(new GridLevel());
                // One grid level with a DisplayName column drawn through IconTemplate; the
                // callback's output is expected to link TrusteeIcon.aspx.
                userGrid.Levels[0].Columns.Add(new GridColumn { DataField = "DisplayName", DataCellClientTemplateId = "IconTemplate" });
                Controls.Add(DDSearchDomain);
                Controls.Add(userGridCallback);
                userGridCallback.Controls.Add(userGrid);
                // Mono's Page constructor, and client ids left to inherit, would read web.config
                ClientIDMode = ClientIDMode.AutoID;
                Page = (Page)FormatterServices.GetUninitializedObject(typeof(Page));
                RepositoryName = "Corporate";
                // Runs the first-load path, which fills the domain drop-down.
                Page_Load(this, EventArgs.Empty);
            }

            public string[] Domains
            {
                get { return DDSearchDomain.Items.Cast<ListItem>().Select(i => i.Value).ToArray(); }
            }

            /// <summary>
            /// Raises the callback as userGridCallback does; the grid's rows as "type:Name" (null
            /// when nothing was bound), what it wrote in Output.
            /// </summary>
            public string[] Search(params string[] parameters)
            {
                StringWriter writer = new StringWriter();
                // The handler is private to the base class, so it is looked up there; the
                // HtmlTextWriter over a StringWriter captures everything the handler renders.
                typeof(TrusteePickerCtrl.TrusteePickerCtrl).GetMethod("userGridCallback_Callback", Members)
                    .Invoke(this, new object[] { userGridCallback, new CallBackEventArgs(parameters, new HtmlTextWriter(writer)) });
                Output = writer.ToString();
                DataTable rows = userGrid.DataSource as DataTable;
                // Each row becomes type and name joined by a colon, e.g. a "G" row named
                // EXAMPLE\Auditors gives "G:EXAMPLE\Auditors"; null means no DataTable was bound,
                // as with a wrong parameter count.
                return rows == null ? null : rows.Rows.Cast<DataRow>().Select(r => r["type"] + ":" + r["Name"]).ToArray();
            }
        }

        [Fact]
        public void DomainListFillsOnFirstLoad()
        {
            // The seeded directory's two domains, expected in this order.
            Assert.Equal(new[] { "EXAMPLE", "OTHER" }, new Picker().Domains);
        }

        [Fact]
        public void SearchAnswersWithTheGridOfMatchingTrustees()
        {
            Picker picker = new Picker();
            // Text "a" with all three kinds included: groups come as "G", domain users as "U" and
            // repository users as lower-case "u".
            Assert.Equal(new[] { "G:EXAMPLE\\Auditors", "U:EXAMPLE\\alice", "U:EXAMPLE\\carol", "U:EXAMPLE\\dave", "u:admin" },
                picker.Search("a", "EXAMPLE", "true", "true", "true"));
            Assert.Contains("TrusteeIcon.aspx?trusteeType=", picker.Output);
            // The rendered grid reports its row count, five here, in data-records.
            Assert.Contains("data-records=\"5\"", picker.Output);

            // Text matching nothing still binds a table, so the result is an empty array rather
            // than null.
            Assert.Empty(picker.Search("zzz", "EXAMPLE", "true", "true", "true"));
        }

        /// <summary>Repository users come as "u" rows, without those named DOMAIN\name (EXAMPLE\alice).</summary>
        [Theory]
        [InlineData("true", "false", "false", "u:admin u:jdoe u:msmith")]
        [InlineData("false", "true", "false", "U:EXAMPLE\\alice U:EXAMPLE\\bob U:EXAMPLE\\carol U:EXAMPLE\\dave")]
        [InlineData("false", "false", "true", "G:EXAMPLE\\Auditors G:EXAMPLE\\Clerks")]
        [InlineData("false", "false", "false", "")]
        public void EachIncludeFlagAddsItsKindOfTrustee(string repositoryUsers, string users, string groups, string expected)
        {
            // Empty search text lists each trustee of the included kinds; with all flags false the
            // empty array joins to "".
            Assert.Equal(expected, string.Join(" ", new Picker().Search("", "EXAMPLE", repositoryUsers, users, groups)));
        }

        [Fact]
        public void SearchTextIsDecodedAndLosesAnglesAndApostrophes()
        {
            // "%3C" and "%3E" decode to angle brackets; with those and the apostrophe stripped,
            // the text becomes a plain user name that matches one domain user.
            Assert.Equal(new[] { "U:EXAMPLE\\alice" }, new Picker().Search("%3Cal'ice%3E", "EXAMPLE", "false", "true", "false"));
        }

        [Fact]
        public void OtherParameterCountsLeaveTheGridUnanswered()
        {
            Picker picker = new Picker();
            // Two parameters instead of five: the handler binds no table and writes nothing.
            Assert.Null(picker.Search("a", "EXAMPLE"));
            Assert.Equal("", picker.Output);
        }

        /// <summary>
        /// What TrusteeIcon writes for the query, from a folder whose files hold their own names
        /// (all of them but the one named missing).
        /// </summary>
        private static string Icon(string query, string missing = null)
        {
            // A new folder per call, named with a GUID, and deleted once the response has been
            // read.
            string folder = Path.Combine(Path.GetTempPath(), "trustee-icons-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // Each file holds its own name, so the body tells which file was sent; the file named
            // by missing is left out to test the fallback.
            foreach (string name in new[] { "lfuser.gif", "lfgroup.gif", "user.gif", "user_disabled.gif", "group.gif", "Noimage.gif" })
                if (name != missing)
                    File.WriteAllText(Path.Combine(folder, name), name);

            HttpContext context = new HttpContext(new HttpRequest("TrusteeIcon.aspx", "http://localhost/Obnevio/WebAccess/TrusteeIcon.aspx", query),
                new HttpResponse(new StringWriter()));
            TrusteeIcon page = (TrusteeIcon)FormatterServices.GetUninitializedObject(typeof(TrusteeIcon));
            // Points the page at the temporary folder in place of its own icon path.
            typeof(TrusteeIcon).GetField("TRUSTEE_ICON_PATH", Members).SetValue(page, folder);
            typeof(Page).GetField("_context", Members).SetValue(page, context);
            typeof(Page).GetField("_request", Members).SetValue(page, context.Request);
            typeof(Page).GetField("_response", Members).SetValue(page, context.Response);
            typeof(TrusteeIcon).GetMethod("Page_Load", Members).Invoke(page, new object[] { null, EventArgs.Empty });

            Stream output = context.Response.OutputStream;
            // The response's output stream type exposes its buffered bytes only through a
            // non-public GetData method, read here before the folder is deleted.
            MemoryStream written = (MemoryStream)output.GetType().GetMethod("GetData", Members).Invoke(output, null);
            Directory.Delete(folder, true);
            // Returns the content type and body joined by a space, e.g. "image/gif user.gif"; a
            // query the page doesn't answer gives "text/html " with an empty body.
            return context.Response.ContentType + " " + Encoding.ASCII.GetString(written.ToArray());
        }

        [Theory]
        [InlineData("trusteeType=TRUSTEE_LF&isUser=true&isDisabled=false", "image/gif lfuser.gif")]
        [InlineData("trusteeType=TRUSTEE_LF&isUser=false&isDisabled=true", "image/gif lfgroup.gif")]
        [InlineData("trusteeType=TRUSTEE_DOMAIN&isUser=true&isDisabled=false", "image/gif user.gif")]
        [InlineData("trusteeType=TRUSTEE_DOMAIN&isUser=true&isDisabled=true", "image/gif user_disabled.gif")]
        [InlineData("trusteeType=TRUSTEE_DOMAIN&isUser=true&isDisabled=maybe", "image/gif user.gif")]
        [InlineData("trusteeType=TRUSTEE_DOMAIN&isUser=false&isDisabled=true", "image/gif group.gif")]
        [InlineData("trusteeType=OTHER&isUser=true&isDisabled=false", "text/html ")]
        public void IconFollowsTypeUserAndDisabled(string query, string expected)
        {
            Assert.Equal(expected, Icon(query));
        }

        [Fact]
        public void MissingIconFileGivesNoimage()
        {
            // With group.gif absent, the group query is answered with Noimage.gif, still as
            // image/gif.
            Assert.Equal("image/gif Noimage.gif", Icon("trusteeType=TRUSTEE_DOMAIN&isUser=false", "group.gif"));
        }
    }
}
