using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Turns a [Serializable] object of this library into bytes and back, fields and all: the
	/// type's name, then the object as the data contract serializer writes serializable types.
	/// </summary>
	public static class ObjectEncoder
	{
		public static byte[] Serialize(object value)
		{
			if (value == null) throw new ArgumentNullException("value");
			using (MemoryStream ms = new MemoryStream())
			{
				using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8, true)) w.Write(value.GetType().FullName);
				using (XmlDictionaryWriter x = XmlDictionaryWriter.CreateBinaryWriter(ms, null, null, false))
					new DataContractSerializer(value.GetType()).WriteObject(x, value);
				return ms.ToArray();
			}
		}

		public static object Deserialize(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream(data))
			{
				string name;
				using (BinaryReader r = new BinaryReader(ms, Encoding.UTF8, true)) name = r.ReadString();
				Type type = typeof(ObjectEncoder).Assembly.GetType(name);
				if (type == null || !Attribute.IsDefined(type, typeof(SerializableAttribute))) throw new SerializationException(String.Format("{0} is not a serializable type of this library.", name));
				using (XmlDictionaryReader x = XmlDictionaryReader.CreateBinaryReader(ms, XmlDictionaryReaderQuotas.Max))
					return new DataContractSerializer(type).ReadObject(x);
			}
		}
	}
}
