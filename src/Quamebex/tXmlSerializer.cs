/*
 * Writes an object as XML to a file path and reads one back from a Resources text asset, each
 * through an XmlSerializer built for T.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace Quamebex
{
    public static class tXmlSerializer
    {
        public static void fXmlSerializeType<T>(string path, T objectToSerialize)
        {
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            System.IO.TextWriter textWriter = new StreamWriter(path);
            xmlSerializer.Serialize(textWriter, objectToSerialize);
            textWriter.Close();
        }

        public static T fXmlDeserializeType<T>(string path)
        {
            // The path is resolved under a Resources folder, unlike the file-system path used when
            // serializing.
            var textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));

            if (textAsset == null)
            {
                tLogger.fLogError("tXmlSerializer::fXmlSerializeType( ) - Could not load text asset: " + path);
                // A missing asset logs an error and yields default(T), null for reference types.
                return default(T);
            }
            
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

            var stringReader = new StringReader(textAsset.ToString());
            var xmlTextReader = new XmlTextReader(stringReader);
            // A null resolver keeps the reader from fetching external entities or DTDs the XML
            // refers to.
            xmlTextReader.XmlResolver = null;

            var playerData = (T)xmlSerializer.Deserialize(xmlTextReader);

            xmlTextReader.Close();
            stringReader.Close();

            return playerData;
        }
    }
}
