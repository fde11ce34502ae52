/*
 * Saves objects to XML files and loads them back with XmlSerializer. Serialize creates or
 * truncates the target file. Deserialize needs an existing file and the matching type, and returns
 * object for the caller to cast.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 对象与 XML 文件之间的序列化
    /// </summary>
    public class MyXmlSerializer
    {
        public static void Serialize(object obj, string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
                new XmlSerializer(obj.GetType()).Serialize(fs, obj);
        }

        public static object Deserialize(Type type, string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return new XmlSerializer(type).Deserialize(fs);
        }
    }
}
