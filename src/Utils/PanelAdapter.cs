/*
 * Runs one panel: a WQL query described in an embedded XML file whose results are rendered to HTML
 * by an XSLT stylesheet. The calls must come in order. Load reads the panel, its stylesheet and
 * its default parameters. SetParameter may then override values. Execute fills a DataSet table
 * named WQLTable, and GetHtml transforms the DataSet's XML with the stylesheet.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using WQLData;
using System.Reflection;
using log4net;

namespace HttpCompMgr.Utils
{
	public class PanelAdapter
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		private const string XPATH_COMMAND = "/Panel/Query/Command";
		private const string XPATH_XSLT = "/Panel/Output/Xslt/@src";
        private const string XPATH_PARAM = "/Panel/Query/Param";
        private const string TABLE_RESULT = "WQLTable";

		private DataSet m_DataSet;
		private WQLDataAdapter m_DataAdapter;
		private XPathNavigator m_PanelNav;
		private XslTransform m_XslTransform;
		private WQLConnection m_Connection;

		public PanelAdapter(WQLConnection conn)
		{
            m_Connection = conn;
		}

		public void Load(string name)
		{
			m_PanelNav = FSAdapter.LoadXML(name);
			string command = GetNodeValue(XPATH_COMMAND);
			// The stylesheet name comes from the src attribute of Output/Xslt in the panel file.
			string xsl = GetNodeValue(XPATH_XSLT);

			m_XslTransform = FSAdapter.LoadXSLT(xsl);
			
			m_DataAdapter = new WQLDataAdapter(command, m_Connection);
			// Applies each Param's default value, so later SetParameter calls replace these
			// defaults.
			BuildParameters();
		}

		public void Execute()
		{
			// A new DataSet on each call means a repeated Execute does not keep rows from an
			// earlier run.
			m_DataSet = new DataSet("WQLDataSet");
			m_DataAdapter.Fill(m_DataSet, TABLE_RESULT);
		}

		public string GetHtml()
		{
			MemoryStream ms = new MemoryStream();
			// The XML has WQLDataSet as its root and one WQLTable element per result row, and this
			// is what the stylesheet receives.
			string xml = m_DataSet.GetXml();

			XPathDocument xDoc = new XPathDocument(new StringReader(xml));
			m_XslTransform.Transform(xDoc, new XsltArgumentList(), ms, null);
			// The transform leaves the stream position at the end, so it is rewound before the
			// stream is read back.
			ms.Seek(0, SeekOrigin.Begin);
			return new StreamReader(ms).ReadToEnd();
		}

        public void SetParameter(string name, string val)
        {
            // The name has no "@" prefix; pgQuery strips it before calling.
            WQLParameter param = m_DataAdapter.SelectCommand.Parameters[name];
            param.Value = val;
        }

		private string GetNodeValue(string xpath)
		{
			XPathNodeIterator iter = m_PanelNav.Select(xpath);

			// Zero matches, or more than one, both return null.
			if (iter.Count == 1)
			{
				iter.MoveNext();
				return iter.Current.Value;
			}
			return null;
		}

        private void BuildParameters()
        {
            XPathNodeIterator iter = m_PanelNav.Select(XPATH_PARAM);

            while (iter.MoveNext())
            {
                // GetAttribute returns an empty string when an attribute is missing, so a Param
                // without a default is set to "".
                string name = iter.Current.GetAttribute("name", "");
                string val = iter.Current.GetAttribute("default", "");
                SetParameter(name, val);
            }
        }
	}
}
