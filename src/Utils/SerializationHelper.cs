/*
 * Turns XML bytes into an object of the given type with XmlSerializer, and returns null instead of
 * throwing when there is no content.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Brilator.KMS.Utils
{
    /// <summary>
    /// XML序列化帮助类
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// 把XML内容（字节）反序列化为对象
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <param name="data">XML内容</param>
        /// <returns>反序列化得到的对象，内容为空时返回 null</returns>
        public static object StringToXML(Type type, byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            // A new serializer is built on each call; malformed XML makes Deserialize throw
            // InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(type);
            // The using block disposes the stream even when deserialization throws.
            using (MemoryStream stream = new MemoryStream(data))
            {
                return serializer.Deserialize(stream);
            }
        }
    }
}
