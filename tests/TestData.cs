using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Pelriren.Tests
{
    internal static class TestData
    {
        /// <summary>
        /// Reads a value from the element Language of the XML, as XmlSerializer calls ReadXml, and
        /// names the node the reader is left on.
        /// </summary>
        public static string ReadXml(IXmlSerializable value, string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.ReadToDescendant("Language");
                value.ReadXml(reader);
                return reader.Name;
            }
        }

        /// <summary>
        /// Writes a file in the editors' protected form: the header in clear, then the text
        /// gzip-compressed and encrypted with the key and IV the editor holds.
        /// </summary>
        public static void WriteProtected(string path, string header, string key, string iv, string text)
        {
            using (var file = File.Create(path))
            {
                file.Write(Encoding.ASCII.GetBytes(header), 0, header.Length);
                using (var rijndael = new RijndaelManaged())
                using (var crypto = new CryptoStream(file, rijndael.CreateEncryptor(Convert.FromBase64String(key), Convert.FromBase64String(iv)), CryptoStreamMode.Write))
                using (var gzip = new GZipStream(crypto, CompressionMode.Compress))
                using (var writer = new StreamWriter(gzip, Encoding.UTF8))
                {
                    writer.Write(text);
                }
            }
        }
    }
}
