/*
 * Writes any object to XML with XmlSerializer and reads it back as a type T, using a file, a
 * StringBuilder or a text reader. File names without a folder part are resolved to the entry
 * assembly's directory. Reading uses an XmlReader with DTD processing prohibited and no resolver.
 * A missing file yields a default value rather than an error.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

namespace ML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class SerializationHelper
    {
        //Serialze from object to Xml

        public static void Serialize(this object obj, string fileName)
        {
            // false makes an existing file be overwritten, not appended to.
            using (StreamWriter rtr = new StreamWriter(GetFolderWithPath(fileName), false))
            {
                Serialize(obj, rtr);
            }
        }

        public static void Serialize(object obj, ref StringBuilder sb)
        {
            using (StringWriter writer = new StringWriter(sb))
            {
                Serialize(obj, writer);
            }
        }

        public static void Serialize(object obj, TextWriter rtr)
        {
            // Built from the runtime type, so a derived object is written with its own members.
            XmlSerializer ser = new XmlSerializer(obj.GetType());
            ser.Serialize(rtr, obj);
        }


        //Deserialize from Xml to object
        public static T DeSerialize<T>(StringBuilder sb) where T : new()
        {
            using (StringReader sr = new StringReader(sb.ToString()))
            {
                return DeSerialize<T>(sr);
            }
        }

        public static T DeSerialize<T>(string fileName) where T : new()
        {
            fileName = GetFolderWithPath(fileName);

            T objOut;

            if (File.Exists(fileName))
            {
                using (StreamReader rdr = new StreamReader(fileName))
                {
                    objOut = DeSerialize<T>(rdr);
                }
            }
            else
            {
                // For a value type such as int, default(T) is 0 and is returned; for a reference
                // type it is null, so a new T() from the parameterless constructor is returned
                // instead.
                if (default(T) != null)
                {
                    return default(T);
                }
                else
                {
                    return new T();
                }
            }

            return objOut;
        }

        public static T DeSerialize<T>(TextReader rdr) where T : new()
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(rdr, settings))
            {
                return (T)ser.Deserialize(reader);
            }
        }

        public static string GetFolderWithPath(string fileName)
        {
            string file = Path.GetFileName(fileName);

            if (file != fileName)
            {
                // if there is some folder name already there 
                // like "Files/prog.dat" then return it as it is
                return fileName;
            }

            // Uses the entry assembly's location, not the working directory; "prog.dat" becomes
            // that directory joined with "prog.dat".
            string prgPath = Assembly.GetEntryAssembly().Location;

            return Path.Combine(Path.GetDirectoryName(prgPath), file);
        }

    }
}
