using System;
using System.IO;
using System.Xml.Serialization;

namespace Ellaza.Framework.Common.Helpers
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Reads T from an XML string with the XmlSerializer; the default of T when it can't.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
