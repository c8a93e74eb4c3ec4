/*
 * Loads panel definitions and XSLT stylesheets and caches both through CacheAdapter. Panels come
 * from resources embedded in this assembly, for example "HttpCompMgr.Panels.Disks.xml" for the
 * name "Disks". Stylesheets are read from files under the Xslt folder of the root that Init sets.
 * The cache key is the resource name or the full file path.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Data.Common;
using System.Reflection;
using log4net;

namespace HttpCompMgr.Utils
{
    public class FSAdapter
    {
        private const string PANEL_PREF = "HttpCompMgr.Panels";
        private const string PANEL_SUF = "xml";

        private const string XSLT_PREF = "Xslt";
        private const string XSLT_SUF = "xslt";

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private static Assembly m_Assembly;
        private static string m_Root;

        /// <summary>
        /// Captures the assembly that holds the embedded panel resources.
        /// </summary>
        static FSAdapter()
        {
            m_Assembly = System.Reflection.Assembly.GetExecutingAssembly();
        }

        public static void Init(string root_path)
        {
            m_Root = root_path;
        }

        public static XPathNavigator LoadXML(string name)
        {
            string pathname = String.Format("{0}.{1}.{2}",
                PANEL_PREF, name, PANEL_SUF);

            // A cache hit returns the navigator that is already built. A miss, or an expired
            // entry, rebuilds it from the resource.
            XPathNavigator panel = (XPathNavigator)CacheAdapter.Get(pathname);
            if (panel == null)
            {
                using (XmlTextReader tr = GetXmlTextReader(pathname))
                {
                    // XPathDocument reads the whole document into memory, so the navigator stays
                    // usable after the reader is disposed at the end of the using block.
                    XPathDocument xpd = new XPathDocument(tr);
                    panel = xpd.CreateNavigator();
                }
                CacheAdapter.Insert(pathname, panel);
            }
            return panel;
        }

        public static XslTransform LoadXSLT(string name)
        {
            // With the root "C:\app" and the name "grid", the path is "C:\app\Xslt\grid.xslt". If
            // Init has not run, the root part is empty.
            string pathname = String.Format("{0}\\{1}\\{2}.{3}",
                m_Root, XSLT_PREF, name, XSLT_SUF);

            XslTransform xslt = (XslTransform)CacheAdapter.Get(pathname);
            if (xslt == null)
            {
                xslt = new XslTransform();
                xslt.Load(pathname);
                CacheAdapter.Insert(pathname, xslt);
            }
            return xslt;
        }

        private static XmlTextReader GetXmlTextReader(string res_name)
        {
            log.Debug("Loading : " + res_name);
            // The name must match the embedded resource name exactly, including the namespace
            // prefix and the extension.
            return new XmlTextReader(m_Assembly.GetManifestResourceStream(res_name));
        }
    }
}
