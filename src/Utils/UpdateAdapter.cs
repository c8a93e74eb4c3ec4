/*
 * Turns an edit of one property on one WMI object into a WQL UPDATE statement and runs it. The
 * constructor splits an identifier such as [\\SRV\root\cimv2:Win32_Service.Name="X"].StartMode
 * into its server, class, key part and property. Execute writes the escaped value into a
 * single-quoted literal.
 */
using System;
using System.Text.RegularExpressions;
using WQLData;

namespace HttpCompMgr.Utils
{
    public class UpdateAdapter
    {
        private WQLConnection m_Connection;
        private string m_ClassName;
        private string m_Property;
        private string m_Value;
        private string m_Path;

        public UpdateAdapter(WQLConnection conn, string id, string val)
        {
            m_Connection = conn;
            m_Value = val;

            // The verbatim pattern asks for a literal "[", two backslashes, a server name, the
            // root\cimv2 namespace, Class.Keys, "]." and a trailing property name. The server and
            // key parts may not contain single quotes.
            Regex exp = new Regex(@"\[\\\\([^']*?)\\root\\cimv2:(\w+?)\.([^']*?)]\.(\w+)$", RegexOptions.IgnoreCase);
            Match m = exp.Match(id);

            // When the identifier does not match, the class, property and path all stay null.
            if (m.Success)
            {
                string server = m.Groups[1].Value;
                string keys = m.Groups[3].Value;

                m_ClassName = m.Groups[2].Value;
                m_Property = m.Groups[4].Value;

                // The example identifier gives the path \\SRV\root\cimv2:Win32_Service.Name="X",
                // the class Win32_Service and the property StartMode.
                m_Path = String.Format("\\\\{0}\\root\\cimv2:{1}.{2}", server, m_ClassName, keys);
            }
        }

        public void Execute()
        {
            string str = "UPDATE {0} SET {1}='{2}' WHERE __PATH='{3}'";

            string upd = String.Format(str, m_ClassName, m_Property, EscapeLiteral(m_Value), m_Path);
            m_Connection.Open();
            try
            {
                WQLCommand cmd = new WQLCommand(upd, m_Connection);
                cmd.ExecuteNonQuery();
            }
            finally
            {
                m_Connection.Close();
            }
        }

        private static string EscapeLiteral(string val)
        {
            if (val == null)
            {
                return val;
            }
            // Backslashes are doubled before quotes are escaped, because doing it the other way
            // would double the backslash just added. For example, a'b\c becomes a\'b\\c.
            return val.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
