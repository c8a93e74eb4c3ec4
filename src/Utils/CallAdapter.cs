using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using System.Xml.Xsl;
using WQLData;
using System.Management;

namespace HttpCompMgr.Utils
{
    public class CallAdapter
    {
        private string m_Query;
        private ManagementPath m_Path;
        private string m_MethodName;
        private string m_Params;
        private string m_Result;
        private WQLConnection m_Connection;

        public CallAdapter(WQLConnection con, string path, string method, string param)
        {
            m_Connection = con;

            m_Path = new ManagementPath(path);
            m_MethodName = method;
            m_Params = param.Replace(",", "=");
            m_Query = String.Format("CALL [{0}].{1}({2})",
                m_Path.Path,
                m_MethodName,
                m_Params);
        }

        public bool Execute()
        {
            m_Connection.Open();
            WQLCommand cmd = new WQLCommand(m_Query, m_Connection);
            m_Result = cmd.ExecuteScalar().ToString();
            m_Connection.Close();
            return m_Result == "0";
        }

        public string ReturnDetails
        {
            get
            {
                return WMIConsts.DecodeReturnValue(m_Path.ClassName, m_Result);
            }
        }
    }
}
