using System.Xml.Serialization;
using UnityEngine;
using System; 

[XmlRoot("Data")]
public class Data { //this is a workaround to save objects different than Strings in xml

	[XmlAttribute("k")]
	public string key = string.Empty;
	[XmlElement("v")]
	public object value;
	[XmlElement("sl")]
	public DataList sublist = new DataList();
	
	public Data(){ }
	
	public Data(string key, object value=null){
		this.key = key;
		this.value = value;
	}
	
	//creates new object for given type and returns value
	public object valueOrCreate<T>(){
		// Creates the value with T's parameterless constructor only when it is null; an existing
		// value is kept even if it is another type.
		if (value == null){
			value = Activator.CreateInstance(typeof(T));
		}
		return value;	
	}

	public string valueAsString{
		get{
			// Returns the text "null" rather than a null reference.
			if(value == null) return "null";
			return value.ToString();
		}
	}
}
