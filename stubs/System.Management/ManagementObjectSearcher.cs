//===============================================================
// Windows の WMI サービスの代わり (stand-in)。
// Windows 以外では WMI が無いので、環境変数 WMI_REPOSITORY のフォルダにある
// インスタンスのテキストファイルから答える。
//   <WMI_REPOSITORY>/<名前空間 (\ は /)>/<クラス名>
//   インスタンスは空行で区切り、プロパティは 1 行ずつ Name=Value。
//   Name={a,b} は文字列の配列、{} は空の配列。
// 答えるクエリは SELECT * FROM <クラス> [WHERE <プロパティ>=<値>] だけ。
//===============================================================
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObjectSearcher
    {
        private string scope;
        private string query;

        public ManagementObjectSearcher(string query) : this("root\\cimv2", query)
        {
        }

        public ManagementObjectSearcher(string scope, string query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            string repository = Environment.GetEnvironmentVariable("WMI_REPOSITORY");
            if (repository == null)
            {
                throw new ManagementException("WMI_REPOSITORY is not set");
            }
            Match m = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*(.*?))?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new ManagementException("Invalid query");
            }

            //==== \\.\root\cimv2 も root\CIMV2 も同じ名前空間 (大文字小文字は区別しない)
            string path = Regex.Replace(scope, @"^\\\\[^\\]*\\", "") + "\\" + m.Groups[1].Value;
            string file = repository;
            foreach (string name in path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string found = null;
                if (Directory.Exists(file))
                {
                    foreach (string entry in Directory.GetFileSystemEntries(file))
                    {
                        if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase))
                        {
                            found = entry;
                        }
                    }
                }
                if (found == null)
                {
                    throw new ManagementException("Invalid class");
                }
                file = found;
            }
            if (!File.Exists(file))
            {
                throw new ManagementException("Invalid class");
            }

            //==== インスタンスを読む (空行で区切る)
            List<Dictionary<string, object>> instances = new List<Dictionary<string, object>>();
            Dictionary<string, object> instance = null;
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(file))
            {
                int pos = line.IndexOf('=');
                if (pos < 0)
                {
                    instance = null;
                    continue;
                }
                if (instance == null)
                {
                    instance = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    instances.Add(instance);
                }
                string name = line.Substring(0, pos);
                string value = line.Substring(pos + 1);
                if (value.StartsWith("{") && value.EndsWith("}"))
                {
                    value = value.Substring(1, value.Length - 2);
                    instance[name] = value == "" ? new string[0] : value.Split(',');
                }
                else
                {
                    // Every value stays the text from the file, or a string array, so properties
                    // such as Index or IPEnabled come back as strings in this stub, while real WMI
                    // returns them typed, for example as uint or bool.
                    instance[name] = value;
                }
                names.Add(name);
            }

            //==== WHERE <プロパティ>=<値> : 引用符は外し、大文字小文字は区別しない (TRUE と True は同じ)
            string where = m.Groups[2].Value;
            string wanted = m.Groups[3].Value;
            if (where != "" && !names.Contains(where))
            {
                throw new ManagementException("Invalid query");
            }
            if (wanted.Length >= 2 && (wanted[0] == '\'' || wanted[0] == '"') && wanted[wanted.Length - 1] == wanted[0])
            {
                wanted = wanted.Substring(1, wanted.Length - 2);
            }

            ManagementObjectCollection result = new ManagementObjectCollection();
            foreach (Dictionary<string, object> item in instances)
            {
                object value;
                if (where != "" && !(item.TryGetValue(where, out value) && string.Equals(value as string, wanted, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                PropertyDataCollection properties = new PropertyDataCollection();
                foreach (string name in names)
                {
                    item.TryGetValue(name, out value);
                    properties.Add(name, new PropertyData(value));
                }
                result.Add(new ManagementObject(properties));
            }
            return result;
        }
    }

    /// <summary>
    /// Unlike the real ManagementObjectCollection, which is only enumerable with a Count and has no
    /// public Add or indexer, this stub is a full List.
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        private PropertyDataCollection properties;

        internal ManagementObject(PropertyDataCollection properties)
        {
            this.properties = properties;
        }

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName].Value; }
        }
    }

    /// <summary>
    /// The real PropertyDataCollection can be walked with foreach; this stub only offers lookup by
    /// name.
    /// </summary>
    public class PropertyDataCollection
    {
        private Dictionary<string, PropertyData> items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, PropertyData data)
        {
            items[name] = data;
        }

        //==== クラスに無いプロパティは WMI と同じく ManagementException
        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData data;
                if (!items.TryGetValue(propertyName, out data))
                {
                    throw new ManagementException("Not found");
                }
                return data;
            }
        }
    }

    public class PropertyData
    {
        private object value;

        internal PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
