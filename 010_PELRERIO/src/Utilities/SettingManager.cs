/*
 * Persists settings objects by serializing them to XML with XmlSerializer, then reading and
 * writing that text as UTF-8 files. Callers pair ToXML with SaveFile, and LoadFile with FromXML
 * using the same type argument.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Utilities
{
    public static class SettingManager
    {
        /// <summary>
        /// Serialize class objekt to XML
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToXML<T>(T value)
        {
            // XmlSerializer needs T to be public with a parameterless constructor. Otherwise this
            // constructor throws InvalidOperationException.
            var xmlserializer = new XmlSerializer(typeof(T));

            using (StringWriter stringWriter = new StringWriter())
            {
                xmlserializer.Serialize(stringWriter, value);

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Deserialize XML to Classobjekt
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T FromXML<T>(string xml)
        {
            var xmlserializer = new XmlSerializer(typeof(T));

            using (TextReader reader = new StringReader(xml))
            {
                // Malformed XML or a root element that does not match T makes Deserialize throw
                // InvalidOperationException.
                return (T)xmlserializer.Deserialize(reader);
            }
        }

        public static string LoadFile(string path)
        {
            // StreamReader also honours a byte order mark if the file has one.
            using (StreamReader streamReader = new StreamReader(path, Encoding.UTF8))
            {
                return streamReader.ReadToEnd();
            }
        }

        public static void SaveFile(string path, string value)
        {
            // Passing false for append means an existing file is overwritten, not extended.
            using (StreamWriter streamWriter = new StreamWriter(path, false, Encoding.UTF8))
            {
                streamWriter.Write(value);
            }
        }

        public static bool ExistsFile(string path)
        {
            // File.Exists returns false rather than throwing for null, invalid or inaccessible
            // paths.
            if(File.Exists(path))
            {
                return true;
            }
            else
                return false;
        }
    }
}
