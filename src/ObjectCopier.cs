using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Deep copy through the same XmlSerializer the saves use, so only what a save keeps is copied.
/// </summary>
public static class ObjectCopier {
	public static T Clone<T>(T source) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringWriter writer = new StringWriter()) {
			serializer.Serialize(writer, source);
			using (StringReader reader = new StringReader(writer.ToString())) {
				return (T)serializer.Deserialize(reader);
			}
		}
	}
}
