/*
 * Turns an XML string into an object of type T with the framework's XmlSerializer, building a new
 * serializer on each call.
 */
using System.IO;

namespace SqlCEHelper.Updates
{
    public static class XmlSerializer
    {
        public static T Deserialize<T>(string xmlData)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof (T));
            return (T) serializer.Deserialize(new StringReader(xmlData));
        }
    }
}
