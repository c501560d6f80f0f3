/*
 * Base class that lets a type round-trip itself through an XML string with XmlSerializer; T is
 * meant to be the deriving type itself, because serialization applies typeof(T) to this instance.
 */
using System.IO;
using System.Xml.Serialization;

namespace Utilities
{
	public      abstract  class XmlStringSerializable<T>
	{
	
		public string Serialize()
		{    
			string xmlCode;
			using (StringWriter stringWriter = new StringWriter())
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(stringWriter, this);
				xmlCode = stringWriter.ToString();
				stringWriter.Close();
			}
			return xmlCode;
		}
		/// <summary>
		/// Returns a new T; malformed XML makes the serializer throw InvalidOperationException.
		/// </summary>
		public static T Deserealize(string xmlCode)
		{     
			T obj;
			using (StringReader stringReader = new StringReader(xmlCode))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				obj = (T)serializer.Deserialize (stringReader);
				stringReader.Close();
			}
			return obj;
		}
	}
}
