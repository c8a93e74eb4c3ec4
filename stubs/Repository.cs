// Stand-in for the WMI service of a Windows machine, which this machine lacks: the classes, instances and
// methods of Repository.xml, loaded once per process; what CALL and UPDATE change stays in memory.
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml;

namespace WQLData
{
    internal static class Repository
    {
        private static readonly XmlDocument m_Doc = Load();

        private static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(typeof(Repository).Assembly.GetManifestResourceStream("WQLData.Repository.xml"));
            return doc;
        }

        private static XmlElement Class(string name)
        {
            XmlElement cls = m_Doc.DocumentElement[name];
            if (cls == null)
            {
                throw new ArgumentException("Invalid class: " + name);
            }
            return cls;
        }

        private static string PathOf(XmlElement inst)
        {
            XmlElement cls = (XmlElement)inst.ParentNode;
            string key = cls.GetAttribute("key");
            return String.Format("\\\\{0}\\root\\cimv2:{1}.{2}=\"{3}\"",
                Environment.MachineName, cls.Name, key, inst.GetAttribute(key));
        }

        // The instance named by the part of the path after the namespace's colon: Class.Key="value"
        private static XmlElement Find(string path)
        {
            Match m = Regex.Match(path.Substring(path.IndexOf(':') + 1), "^(\\w+)\\.(\\w+)=\"(.*)\"$");
            XmlElement cls = Class(m.Groups[1].Value);
            foreach (XmlElement inst in cls.SelectNodes("Instance"))
            {
                if (String.Equals(inst.GetAttribute(m.Groups[2].Value), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
                {
                    return inst;
                }
            }
            throw new ArgumentException("Not found: " + path);
        }

        // One row per instance whose property equals the value; every instance when no property is given.
        public static int Select(DataTable table, string className, string[] props, string where, string value)
        {
            foreach (string prop in props)
            {
                table.Columns.Add(prop);
            }
            lock (m_Doc)
            {
                foreach (XmlElement inst in Class(className).SelectNodes("Instance"))
                {
                    if (where == null || String.Equals(inst.GetAttribute(where), value, StringComparison.OrdinalIgnoreCase))
                    {
                        DataRow row = table.NewRow();
                        foreach (string prop in props)
                        {
                            row[prop] = prop == "__PATH" ? PathOf(inst) : inst.GetAttribute(prop);
                        }
                        table.Rows.Add(row);
                    }
                }
            }
            return table.Rows.Count;
        }

        /// <summary>
        /// A call here only copies the Method element's fixed value or the passed argument into one
        /// attribute of the instance, or returns the element's already code when the attribute
        /// holds that value already; a real WMI method runs the provider's own code instead.
        /// </summary>
        public static int Call(string path, string method, string argName, string argValue)
        {
            lock (m_Doc)
            {
                XmlElement inst = Find(path);
                XmlElement meth = (XmlElement)inst.ParentNode.SelectSingleNode("Method[@name='" + method + "']");
                if (meth == null)
                {
                    throw new ArgumentException("Invalid method: " + method);
                }
                string arg = meth.GetAttribute("arg");
                string val = arg == "" ? meth.GetAttribute("value") : arg == argName ? argValue : null;
                if (val == null)
                {
                    throw new ArgumentException("Missing argument " + arg + " of " + method);
                }
                string prop = meth.GetAttribute("property");
                if (meth.HasAttribute("already") && inst.GetAttribute(prop) == val)
                {
                    return Int32.Parse(meth.GetAttribute("already"));
                }
                inst.SetAttribute(prop, val);
                return 0;
            }
        }

        public static void Update(string path, string prop, string value)
        {
            lock (m_Doc)
            {
                Find(path).SetAttribute(prop, value);
            }
        }
    }
}
