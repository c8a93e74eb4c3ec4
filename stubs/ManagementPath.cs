// Stand-in for System.Management.ManagementPath, whose constructor throws NotImplementedException under Mono:
// only the members that HttpCompMgr calls.
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementPath
    {
        private string m_Path;

        public ManagementPath(string path)
        {
            m_Path = path;
        }

        public string Path
        {
            get { return m_Path; }
        }

        // \\server\root\cimv2:Class.Key="value" -> Class
        public string ClassName
        {
            get { return Regex.Match(m_Path, "^(?:[^:\"]*:)?(\\w+)").Groups[1].Value; }
        }
    }
}
