using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using WebAuditReport.ListDlg;
using AuditRemoting;

// This page displays XML data of all predicates for the current report
namespace WebAuditReport
{
    public class ListPredicates : AuditPage
    {

        /// <summary>
        /// Responds with &lt;items&gt; holding one &lt;item Text="..."&gt; per criterion. It is
        /// empty when Find(null) returns null.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            XmlDocument queryDoc = new XmlDocument();
            XmlElement itemsParent = queryDoc.CreateElement("items");
            CriterionSet selectedCriteria = param.criteria.Find(null);
            if (selectedCriteria != null)
            {
                foreach (Criterion criterion in selectedCriteria)
                {
                    XmlElement itemNode = queryDoc.CreateElement("item");
                    itemsParent.AppendChild(itemNode);
                    XmlAttribute textAttribute = queryDoc.CreateAttribute("Text");
                    // The name is HTML-encoded and then escaped again by XML serialization. "a&b"
                    // is read back by the client as "a&amp;b".
                    textAttribute.Value = Server.HtmlEncode(lString.localize(criterion.Name));
                    itemNode.SetAttributeNode(textAttribute);
                    itemsParent.AppendChild(itemNode);
                }
            }

            queryDoc.AppendChild(itemsParent);

            // Drops any output and headers already buffered, so the body is only the XML.
            Response.Clear();
            Response.ClearHeaders();
            Response.ContentType = "text/xml";
            Response.Write(queryDoc.InnerXml);
        }
    }
}
