// Stand-in for the WQLData provider, an ADO.NET-style access to WMI that no registry serves: only the members
// that HttpCompMgr calls, running its SELECT, CALL and UPDATE against Repository.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace WQLData
{
    public class WQLConnection
    {
        private string m_Server;

        // Server:<s>;User:<u>;Password:<p>; credentials are not checked.
        public WQLConnection(string connectionString)
        {
            m_Server = Regex.Match(connectionString, "Server:([^;]*)").Groups[1].Value;
        }

        public void Open()
        {
            string server = m_Server.ToLowerInvariant();
            if (server != "" && server != "." && server != "localhost" && server != Environment.MachineName.ToLowerInvariant())
            {
                throw new InvalidOperationException("The RPC server is unavailable: " + m_Server);
            }
        }

        public void Close()
        {
        }
    }

    public class WQLParameter
    {
        public object Value { get; set; }
    }

    public class WQLCommand
    {
        private string m_Text;
        private Dictionary<string, WQLParameter> m_Parameters = new Dictionary<string, WQLParameter>();

        public WQLCommand(string text, WQLConnection connection)
        {
            m_Text = text.Trim();
            foreach (Match m in Regex.Matches(m_Text, "@(\\w+)"))
            {
                m_Parameters[m.Groups[1].Value] = new WQLParameter();
            }
        }

        // By the name without the '@'
        public Dictionary<string, WQLParameter> Parameters
        {
            get { return m_Parameters; }
        }

        // CALL [@<path>].<Method>(<Name>=@<value> or nothing): the method's return value
        public object ExecuteScalar()
        {
            Match m = Match("^CALL \\[@(\\w+)\\]\\.(\\w+)\\((?:(\\w+)=@(\\w+))?\\)$");
            return Repository.Call(Value(m.Groups[1]), m.Groups[2].Value, m.Groups[3].Value, Value(m.Groups[4]));
        }

        // UPDATE <Class> SET <property>='<value>' WHERE __PATH='<path>'
        public int ExecuteNonQuery()
        {
            Match m = Match("^UPDATE \\w+ SET (\\w+)='((?:[^'\\\\]|\\\\.)*)' WHERE __PATH='(.*)'$");
            Repository.Update(m.Groups[3].Value, m.Groups[1].Value, Regex.Replace(m.Groups[2].Value, "\\\\(.)", "$1"));
            return 1;
        }

        // SELECT <properties> FROM <Class> [WHERE <property> = <@param or 'literal'>]
        internal int Select(DataTable table)
        {
            Match m = Match("^SELECT\\s+(.+?)\\s+FROM\\s+(\\w+)(?:\\s+WHERE\\s+(\\w+)\\s*=\\s*(?:@(\\w+)|'([^']*)'))?$");
            string[] props = Regex.Split(m.Groups[1].Value, "\\s*,\\s*");
            string where = m.Groups[3].Success ? m.Groups[3].Value : null;
            string value = m.Groups[4].Success ? Value(m.Groups[4]) : m.Groups[5].Value;
            return Repository.Select(table, m.Groups[2].Value, props, where, value);
        }

        // The value of the parameter that the group names; null when the group did not match.
        private string Value(Group name)
        {
            return name.Success ? Convert.ToString(m_Parameters[name.Value].Value) : null;
        }

        private Match Match(string pattern)
        {
            Match m = Regex.Match(m_Text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
            {
                throw new FormatException("Invalid query: " + m_Text);
            }
            return m;
        }
    }

    public class WQLDataAdapter
    {
        private WQLCommand m_SelectCommand;
        private WQLConnection m_Connection;

        public WQLDataAdapter(string select, WQLConnection connection)
        {
            m_SelectCommand = new WQLCommand(select, connection);
            m_Connection = connection;
        }

        public WQLCommand SelectCommand
        {
            get { return m_SelectCommand; }
        }

        public int Fill(DataSet dataSet, string tableName)
        {
            m_Connection.Open();
            try
            {
                return m_SelectCommand.Select(dataSet.Tables.Add(tableName));
            }
            finally
            {
                m_Connection.Close();
            }
        }
    }

    public static class WMIConsts
    {
        // The meaning of a method's return code for its class; any other code is shown as its number.
        public static string DecodeReturnValue(string className, string returnValue)
        {
            if (className == "Win32_Service")
            {
                switch (returnValue)
                {
                    case "6": return "The service has not been started.";
                    case "10": return "The service is already running.";
                }
            }
            return returnValue;
        }
    }
}
