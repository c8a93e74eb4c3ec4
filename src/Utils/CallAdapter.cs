/*
 * Builds and runs a WQL CALL statement that invokes a method on the object at a given management
 * path. It passes at most one named argument. Execute opens and closes the connection around a
 * single scalar call and treats the string "0" as success. ReturnDetails turns the raw return
 * value into text using the path's class name.
 */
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
using System.Text.RegularExpressions;

namespace HttpCompMgr.Utils
{
    public class CallAdapter
    {
        private string m_Query;
        private ManagementPath m_Path;
        private string m_MethodName;
        private string[] m_Params;
        private string m_Result;
        private WQLConnection m_Connection;

        public CallAdapter(WQLConnection con, string path, string method, string param)
        {
            m_Connection = con;

            m_Path = new ManagementPath(path);
            m_MethodName = method;
            // Splits on the first comma only, so "Name,a,b" gives the name "Name" and the value
            // "a,b". A string with no comma gives one element, which means no argument is passed.
            m_Params = param.Split(new char[] { ',' }, 2);
            // The method name and argument name are placed straight into the statement text, so
            // both are limited to word characters. The argument name may be empty.
            if (!Regex.IsMatch(m_MethodName, "^\\w+$") || !Regex.IsMatch(m_Params[0], "^\\w*$"))
            {
                throw new ArgumentException("Invalid method or parameter name: " + m_MethodName);
            }
            // With method "Stop" and params "", the statement is "CALL [@Path].Stop()". With
            // params "Mode,1", it becomes "CALL [@Path].Stop(Mode=@Value)".
            m_Query = String.Format("CALL [@Path].{0}({1})",
                m_MethodName,
                m_Params.Length > 1 ? m_Params[0] + "=@Value" : "");
        }

        public bool Execute()
        {
            m_Connection.Open();
            try
            {
                WQLCommand cmd = new WQLCommand(m_Query, m_Connection);
                cmd.Parameters["Path"].Value = m_Path.Path;
                if (m_Params.Length > 1)
                {
                    cmd.Parameters["Value"].Value = m_Params[1];
                }
                m_Result = cmd.ExecuteScalar().ToString();
            }
            finally
            {
                m_Connection.Close();
            }
            // The scalar result is kept in m_Result so that ReturnDetails can use it later.
            return m_Result == "0";
        }

        public string ReturnDetails
        {
            get
            {
                // Meaningful only after Execute has set m_Result.
                return WMIConsts.DecodeReturnValue(m_Path.ClassName, m_Result);
            }
        }
    }
}
