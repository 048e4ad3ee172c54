/*
 * Keeps an in-memory table of receipt strings by key and mirrors it to one encrypted XML file.
 * InitFilePath must run first to set the path. Load replaces the table from the file, while Add
 * and Delete change it and rewrite the file at once. Save deletes the file rather than writing an
 * empty table.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Xml;

public static class ReceiptFile
{
    private static Dictionary<string, string> m_dicFileData = new Dictionary<string, string>();

    private static string keyName = "Shoot";

    static string tag_data = "data";
    static string tag_key = "key";

    private static string filePath = string.Empty;

    public static void InitFilePath(string strExternalPath)
    {
        // For example "/data" gives "/data/Shoot.rpt".
        filePath = strExternalPath + "/" + keyName + ".rpt";
    }
    
    public static void Load() {
        m_dicFileData.Clear();
 
        if(!File.Exists(filePath))
            return;

        // Uses the same key string as Save, so the two must change together.
        Stream stream = new MemoryStream(CEncryptor.DecryptToByte(filePath, "ENCRYPTION_KEY_PLACEHOLDER"+keyName));
        XmlDocument xml = new XmlDocument();
        // A null XmlResolver stops the parser from fetching external resources.
        xml.XmlResolver = null;
        xml.Load(stream);

        XmlNodeList item = xml.DocumentElement.ChildNodes;

        for (int i = 0; i < item.Count; i++) {
            XmlAttributeCollection attr = item[i].Attributes;
            
            // Each child of root supplies key and data attributes; Dictionary.Add throws on a
            // repeated key.
            m_dicFileData.Add(attr[tag_key].Value, attr[tag_data].Value);
        }
    }

    public static void Save() {


        if (m_dicFileData.Count < 1) {
            if (File.Exists(filePath))
                File.Delete(filePath);
            return;
        }
        
        XmlDocument m_xmlDocument = new XmlDocument();
        XmlDeclaration declare = m_xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", "yes");
        m_xmlDocument.AppendChild(declare);
        XmlElement m_xmlElement = m_xmlDocument.CreateElement("root");

        int number = 0;
        foreach (KeyValuePair<string, string> data in m_dicFileData) {
            // Elements are named n0, n1 and so on in enumeration order, and Load ignores these
            // names.
            XmlElement m_xmlElement2 = m_xmlDocument.CreateElement("n" + number++);
            m_xmlElement2.SetAttribute(tag_data, data.Value);
            m_xmlElement2.SetAttribute(tag_key, data.Key);
            m_xmlElement.AppendChild(m_xmlElement2);
        }

        m_xmlDocument.AppendChild(m_xmlElement);
        
        Stream stream = new MemoryStream();
        m_xmlDocument.Save(stream);
        
        stream.Flush();
        // Rewinds the buffer so encryption reads from its start.
        stream.Seek(0, SeekOrigin.Begin);

        if (File.Exists(filePath))
            File.Delete(filePath);

        using (Stream output = new FileStream(filePath, FileMode.Create))
        {
            CEncryptor.EncryptToStream(stream, output,  "ENCRYPTION_KEY_PLACEHOLDER"+keyName);
        
            output.Flush();
        }
    }

    public static void Add(string key, string data) {
        // A key that already exists throws here, before the file is rewritten.
        m_dicFileData.Add(key, data);
        Save();
    }

    public static void Delete(string key) {
        m_dicFileData.Remove(key);
        Save();
    }

    public static string Find(string key) {
        string strValue = string.Empty;
        // A missing key returns null, not an empty string.
        if (m_dicFileData.TryGetValue(key, out strValue))
            return strValue;

        return null;
    }

    public static string GetHead() {
        // Returns whichever value the dictionary enumerates first; Dictionary does not define that
        // order.
        foreach (KeyValuePair<string, string> data in m_dicFileData)
            return data.Value;
        
        return null;
    }

    public static int count {
        get { return m_dicFileData.Count; }
    }
}
