/*
 * Saves any object as XML and loads it back, to a file next to the running program or to a
 * StringBuilder. Every path ends in one XmlSerializer-based writer or reader, and
 * GetFolderWithPath resolves bare file names and creates missing folders. Failures are not thrown:
 * a failed save deletes the file, and a failed load returns default(T).
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace IXRORA
{
    public static  class SerializationHelper
    {
        public static void Serialize(object obj, string fileName)
        {
            
            try { 
                // Opens with append set to false, so an existing file is replaced.
                using (StreamWriter rtr = new StreamWriter(GetFolderWithPath(fileName), false))
                {
                    Serialize(obj, rtr);
                }
            }
            catch
            {
                // Any failure while writing removes the file, so no half-written XML is left
                // behind; the exception itself is dropped.
                File.Delete(GetFolderWithPath(fileName));
            }
        }

        public static void Serialize(object obj, ref StringBuilder sb)
        {
            // The writer appends to the StringBuilder the caller passed in, so earlier content
            // stays in front of the XML.
            using(StringWriter rtr = new StringWriter(sb))
            {
            Serialize(obj, rtr);
            }         
        }

        public static void Serialize(object obj, TextWriter rtr)
        {
            // The serializer is built from the runtime type, so a derived object is written with
            // its own members; a null obj throws.
            XmlSerializer ser = new XmlSerializer(obj.GetType());
            ser.Serialize(rtr, obj);
        }

        public static T DeSerialize<T>(StringBuilder sb) where T : new()
        {
                using (StringReader rdr = new StringReader(sb.ToString()))
                {
                    return DeSerialize<T>(rdr);
                }
        }
      
        public static T DeSerialize<T>(String fileName) where T : new()
        {
            fileName = GetFolderWithPath(fileName);
            T results;
            if (File.Exists(fileName)) {
                using (StreamReader rdr = new StreamReader(fileName))
                {
                    results = DeSerialize<T>(rdr);
                }
            }
            else{

                // A missing file gives default(T) for value types and a new T() for reference
                // types, so classes get an empty object instead of null.
                if (default(T) != null)
                {
                    return default(T);
                }
                else
                {
                    return new T();
                }
                
            }
            return results;
        }

    
        public static T DeSerialize<T>(TextReader rdr) where T : new()
        {
            T results;
            try
            {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            results = (T)ser.Deserialize(rdr);
            }
            catch
            {
                // Any XML or type error gives default(T), which is null for classes, unlike the
                // missing-file case above.
                results = default(T);
            }
        return results;
        }
        
        ///<summary>
        ///Method to combine the working directory with the supplied file name to get the fully qualified path for the supplied file name
        ///The working directory is the directory from which the executable is running.
        ///</summary>
        public static string GetFolderWithPath(string fileName)
        {
            string onlyFileName = Path.GetFileName(fileName);
            // Only a bare file name is placed in the entry assembly's folder; a name with any
            // folder part is kept as given.
            if (onlyFileName == fileName)
            {
                fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), onlyFileName);
            }
            string dir = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
            {
                // Creates the folder, including missing parents, so writing to the returned path
                // does not fail for lack of a directory.
                Directory.CreateDirectory(dir);
            }
            return fileName;
        }
    }

}
