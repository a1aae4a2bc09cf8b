/*
 * Keeps one snapshot of a company and its source documents in an XML file named
 * SentProcessState.xml, in an OcrDocs folder under the user's roaming application data folder.
 * Create builds a snapshot and saves it at once. Load reads the file back, or returns null when
 * there is none. Remove deletes the file. Save and Load convert through Serialize and Deserialize,
 * which use XmlSerializer with an XmlDocument in between. Every save uses the same file name, so a
 * new snapshot replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace OcrDocs
{
    /// <summary>
    /// XmlSerializer writes and reads only the public read/write properties, so the private fields
    /// reach the file only through Company and SourceDocuments.
    /// </summary>
    public class SentProcessState
    {
        private EK_Company m_Company;
        private List<SourceDocument> m_SourceDocuments;

        public EK_Company Company
        { 
            get { return m_Company; }
            set { m_Company = value; }
        }
        public List<SourceDocument> SourceDocuments
        {
            get{return m_SourceDocuments;}
            set{m_SourceDocuments = value;}
        }

        /// <summary>
        /// The object is written to disk before it is returned, so an I/O or serialization error in
        /// Save propagates and the caller gets no instance.
        /// </summary>
        public static SentProcessState Create(List<SourceDocument> sourceDocuments , EK_Company company)
        {
            SentProcessState result = new SentProcessState();
            result.SourceDocuments = sourceDocuments;
            result.Company = company;
            result.Save();
            return result;
        }

        public void Save()
        { 
            string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"OcrDocs");
            // The folder must exist before the save, because XmlDocument.Save does not create
            // missing directories.
            if(Directory.Exists(appData) ==false) Directory.CreateDirectory(appData);
            string settingsFile = Path.Combine(appData,"SentProcessState.xml");
            XmlDocument oXmlDoc = Serialize(this);
            // Any existing file at this path is overwritten.
            oXmlDoc.Save(settingsFile);
        }

        public static void Remove()
        {
            string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OcrDocs");
            // When the file is absent nothing happens, so calling Remove twice is harmless.
            if (File.Exists(Path.Combine(appData, "SentProcessState.xml")))
            {
                File.Delete(Path.Combine(appData, "SentProcessState.xml"));
            }
        }
        /// <summary>
        /// A missing file gives null, but a file holding malformed XML makes XmlDocument.Load
        /// throw.
        /// </summary>
        public static SentProcessState Load()
        {
            string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OcrDocs");
            if (File.Exists(Path.Combine(appData, "SentProcessState.xml")))
            {
                string settingsFile = Path.Combine(appData, "SentProcessState.xml");
                XmlDocument oXmlDoc = new XmlDocument();
                oXmlDoc.Load(settingsFile);

                return Deserialize(oXmlDoc);
            }
            else return null;
        }

        public static XmlDocument Serialize(SentProcessState p_o)
        {
            MemoryStream oMemory = null;
            try
            {
                XmlSerializer oXmlSer = new XmlSerializer(typeof(SentProcessState));
                XmlDocument oXmlDoc = new XmlDocument();

                oMemory = new MemoryStream();
                XmlTextWriter writer =
                           new XmlTextWriter(oMemory, Encoding.UTF8);

                // The serializer writes straight into the memory stream. Its bytes are then
                // decoded as UTF-8 text and parsed into the returned XmlDocument.
                oXmlSer.Serialize(oMemory, p_o);

                oXmlDoc.LoadXml(UTF8ByteArrayToString(oMemory.ToArray()));

                return oXmlDoc;
            }
            finally
            {
                if (oMemory != null)
                {
                    oMemory.Dispose();
                }
            }//END: try-finally
        }//Serialize|

        /// <summary>
        /// The document's markup is taken as a string and deserialized, and any exception reaches
        /// the caller.
        /// </summary>
        public static SentProcessState Deserialize(XmlDocument p_xmlDoc)
        {
            try
            {

                StringReader sr = new StringReader(p_xmlDoc.InnerXml);
                XmlSerializer oXmlSer = new XmlSerializer(typeof(SentProcessState));
                return (SentProcessState)oXmlSer.Deserialize(sr);
            }
            catch (Exception e)
            {
                throw e;
            }
        }//Deserialize|

        /// <summary>
        /// Turns the serializer's byte output into text that XmlDocument.LoadXml can parse.
        /// </summary>
        private static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }//UTF8ByteArrayToString|

        private static Byte[] StringToUTF8ByteArray(string pXmlString)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }//StringToUTF8ByteArray|
    }
}
