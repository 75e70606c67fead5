/*
 * Builds absolute file paths under the app's persistent data folder, the user's Documents or
 * Desktop folder, or beside the data folder, and provides file helpers that work on those paths:
 * creating folders, saving and loading XML, listing, appending text, and moving files with
 * numbered backups. DataList is a flat list of keyed Data entries whose typed getVal overloads
 * return a caller default when a key is missing.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Text;

/// <summary>
/// Alles noch einmal diese Funktionen als Batch-File: 
/// Achtung: CMD ist auf %appdata%\Adventure-Tutorial-Game\Savegames
/// EXPLORER dagegen ist auf AppData\LocalLow\Adventure-Tutorial-Game\Savegames
/// EXPLORER %appdata%\..\LocalLow\Adventure-Tutorial-Game\Savegames
/// 
/// Listing: CMD
/// dir *.xml /b/s
/// 
/// Delete All: CMD
/// del *.xml /F /Q /A	
/// // http://stackoverflow.com/questions/11831810/how-to-create-a-batch-file-to-delete-files-only-with-specific-extensions-and-id
/// </summary>
public class DataUtils {

	/// <summary>
	/// Vereinheitlicht den Pfad über Path.GetFullPath, damit die Slashes wirklich alle gleich sind (über das ganze Projekt)
	/// </summary>
	public static string uniformSlashes(string path)  {
		// GetFullPath also makes a relative path absolute against the working directory and
		// resolves '..' segments, which is what collapses placeExeDir's '../'.
		return Path.GetFullPath(path);
    }
	
	
	
	// Import, which works on PC, Mac, and Mobile
	public static string place(string filename, string subdir)  {
		if (Application.isMobilePlatform) {
			return uniformSlashes(Path.Combine(Path.Combine(Application.persistentDataPath, subdir), filename));
		}	else {
			return uniformSlashes(Path.Combine(Path.Combine(Application.persistentDataPath, subdir), filename));
		}
	}
	
	public static string placeDocument(string filename, string subdir)  {
		if (Application.isMobilePlatform) {
			return uniformSlashes(Path.Combine(Path.Combine(Application.persistentDataPath, subdir), filename));
		}	else {
			// On desktop the file goes under the user's Documents folder, while mobile uses
			// persistentDataPath.
			return uniformSlashes(Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), subdir), filename));
		}
	}
	// In mobile mode App folders like placeAppFile.
	public static string placeDocumentOnDesktop(string filename, string subdir)  {
		if (Application.isMobilePlatform) {
			return uniformSlashes(Path.Combine(Path.Combine(Application.persistentDataPath, subdir), filename));
		} else {
			return uniformSlashes(Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.DoNotVerify), subdir), filename));
		}
	}
	
	// Einfach direkt wieder die pers. AppData - für Programmeinstellungen benutzen
	public static string placeAppFile(string filename, string subdir)  {
		return uniformSlashes(Path.Combine(Path.Combine(Application.persistentDataPath, subdir), filename));
	}
	
	// Ordner neben dem Datenverzeichnis des Programms
	public static string placeExeDir(string filename, string subdir)  {
		// With dataPath '/g/Game_Data' and subdir 'Logs', Combine gives
		// '/g/Game_Data/../Logs/filename', which uniformSlashes resolves to '/g/Logs/filename'.
		return uniformSlashes(Path.Combine(Path.Combine(Application.dataPath, "../" + subdir), filename));
	}
	
	
	
	// Legt diesen Ordner auf der Platte an, wenn es ihn noch nicht gibt..
	public static bool createFolderTree(string pathToFileOrFolder)  {
		try {
            // no folder, but file -> remove file name
            int iDot = pathToFileOrFolder.LastIndexOf(".");
            // A path counts as a file when its last dot comes after its last slash of either kind;
            // for 'a/b/save.xml' the dot is at 8 and the slash at 3, so only 'a/b' is created,
            // while 'a/b.c/d' is created whole.
            int iSlash = Mathf.Max( pathToFileOrFolder.LastIndexOf("\\"), pathToFileOrFolder.LastIndexOf("/"));
		    if (iDot > iSlash) {
		        pathToFileOrFolder = Path.GetDirectoryName(pathToFileOrFolder);
		    }
			// CreateDirectory also makes missing parents and accepts an existing folder; any
			// exception is logged and returned as false.
			return Directory.CreateDirectory(pathToFileOrFolder).Exists;
		} catch(Exception ex) {
			Debug.LogError(ex);
			return false;
		}
	}
	
	// Speichert die als parameter gegebene Klasse (incl. Ihrer Kinder *) als XML in dem Pfad des eingefügten Filenamens
	// Funktioniert auf allen Plattformen..
	// *... Was aber auch sonst voraussetzt, dass die Deklarationen für die (potenziellen) Kinder stimmen. Sonst crasht er.
	public static void saveXMLFile(string placedFilename, object data) {
		DataUtils.createFolderTree(placedFilename);
		
		XmlSerializer serializer = new XmlSerializer(data.GetType());
		// append is false, so an existing file is overwritten; the output is UTF-8 and unindented.
		using (StreamWriter streamWriter = new StreamWriter(placedFilename, false, System.Text.Encoding.GetEncoding("UTF-8"))) {
			using (XmlWriter writer = XmlWriter.Create(streamWriter, new XmlWriterSettings { Indent = false } )) {
				serializer.Serialize(writer, data);
			}
		}
		Debug.LogWarning("saveXMLFile: " + placedFilename);
	}
	
	public static bool exists(string placedFilename) {
		return File.Exists(placedFilename);
	}
	
	/// <summary>
	/// Only the top folder is searched. Any extension other than '*' is matched as a
	/// case-insensitive suffix of the full path, so 'XML' matches 'save.xml'. A missing folder
	/// gives an empty array.
	/// </summary>
	public static string[] list(string placedFolder, string extension = "*") {
		if (!Directory.Exists(placedFolder)) {
			return  new string[]{};
		}
		extension = extension.ToLower();
		string[] fileEntries = Directory.GetFiles(placedFolder, "*");
		if (extension.Equals("*")) return fileEntries;
		
		List<string> matches = new List<string>();
		foreach(string fileName in fileEntries) {
			if (fileName.ToLower().EndsWith(extension)) {
				matches.Add(fileName);
			}
		}
		return matches.ToArray();
	}
	
	public static DateTime modDate(string placedFilename) {
		return System.IO.File.GetLastWriteTime(placedFilename);
	}
	
	/// Speichert als XML und liefert den Text zurück.
	/// Funktioniert auf allen Plattformen..
	public static string saveXMLString(object data) {
		
		string xml;
		XmlSerializer serializer = new XmlSerializer(data.GetType());
		using (StringWriter stringWriter = new StringWriter()) {
			serializer.Serialize(stringWriter, data);
			xml = stringWriter.ToString();
		}
		return xml;
		
	}
	
	/// lädt die XML-Datei in Data und sonst nix..
	/// Funktioniert auf allen Plattformen..
	public static object loadXMLFile(string placedFilename, Type dataType) {
		// A missing file and a failed deserialization both return null, so callers must check for
		// null before casting to dataType.
		if (!File.Exists(placedFilename)) {
			Debug.LogWarning("loadXMLFile: File does not exist: " + placedFilename);
			return null;
		}
		
		Debug.LogWarning("loadXMLFile: " + placedFilename);
		XmlSerializer serializer = new XmlSerializer(dataType);
		using (StreamReader streamReader = new StreamReader(placedFilename, Encoding.GetEncoding("UTF-8"))) {
			try {
				return serializer.Deserialize(streamReader);
			} catch (Exception ex) {
				Debug.LogException(ex);
				return null;
			}
		}
	}
	
	public static void saveText(string placedFilename, string text, bool clear = false) {
		try {
			createFolderTree(placedFilename);
			// When clear is set, the file is deleted first so the text becomes its only line;
			// otherwise the text is appended as a new line. Errors are logged, not thrown.
			if (clear) {
				if (File.Exists(placedFilename)) {
					File.Delete(placedFilename);
				}
			}
			using (StreamWriter streamWriter = File.AppendText(placedFilename))  {
			    streamWriter.WriteLine(text);
			}
			
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	
	public static void move(string placedSource, string placedTarget) {
		try {
			Debug.Log("Move file: " + placedSource + " to " + placedTarget);
			createFolderTree(placedTarget);
			// An existing target is renamed to the first free 'target_N.bak'; if 's.xml' and
			// 's.xml_0.bak' exist, cnt runs 0 then 1, giving 's.xml_1.bak'.
			if (File.Exists(placedTarget)) {
				int cnt = 0;
				string resultPlacedFilename;
				do {
					resultPlacedFilename = placedTarget + "_" + cnt + ".bak";
					cnt++;
				} while (File.Exists(resultPlacedFilename));
				Debug.Log("-> backup of existing file: " + placedTarget + " -> " + resultPlacedFilename);
				File.Move(placedTarget, resultPlacedFilename);
			}
			File.Move(placedSource, placedTarget);
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	
	public static void explore(string path) {
		// Trailing slashes are trimmed, then the shell opens the folder in the file browser or the
		// file in its associated program.
		path = path.TrimEnd(new char[] {'\\', '/' });
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
	}
	
	
	
}

[XmlRootAttribute("DataList")]
public class DataList : List<Data>
{
	public DataList() { }

	public Data find(string key) {
		foreach(Data data in this) {
			if (data.key.Equals(key))   {
				return data;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A new entry starts with a null value and is appended, so later finds return it.
	/// </summary>
	public Data findOrCreate(string key) {
		Data data = find(key);
		if (data == null) {
			data = new Data(key, null);
			this.Add(data);
		}
		return data;
	}
	

	/// <summary>
	/// Vector3 and Quaternion are split into float entries; setVal("pos", (1,2,3)) writes
	/// "pos.x"=1, "pos.y"=2 and "pos.z"=3, and no entry under plain "pos" is written.
	/// </summary>
	public void setVal(string key, object value) {
		if (value is Vector3) {
			Vector3 vector = (Vector3)value;
			findOrCreate(key + ".x").value = vector.x;
			findOrCreate(key + ".y").value = vector.y;
			findOrCreate(key + ".z").value = vector.z;
		} else if (value is Quaternion) {
			Quaternion quaternion = (Quaternion)value;
			findOrCreate(key + ".x").value = quaternion.x;
			findOrCreate(key + ".y").value = quaternion.y;
			findOrCreate(key + ".z").value = quaternion.z;
			findOrCreate(key + ".w").value = quaternion.w;
		} else {
			findOrCreate(key).value = value;
		}
	}
	
	/// <summary>
	/// Returns the raw stored object, so an entry that exists with a null value yields null, not
	/// ifMissing.
	/// </summary>
	public object getVal(string key, object ifMissing = null) {
		Data data = find(key);
		if (data == null) {
			return ifMissing;
		} else {
			return data.value;
		}
	}
	
	public string getValAsString(string key, string ifMissing = "") {
		Data data = find(key);
		if (data == null) {
			return ifMissing;
		} else {
			return data.valueAsString;
		}
	}
	
	/// <summary>
	/// Each component is read through the float overload, with the matching component of ifMissing
	/// as its default, so any component that was not stored keeps the ifMissing value.
	/// </summary>
	public Vector3 getVal(string key, Vector3 ifMissing) {
		Vector3 result = Utils.copy(ifMissing);
		result.x       = getVal(key + ".x", ifMissing.x);
		result.y       = getVal(key + ".y", ifMissing.y);
		result.z       = getVal(key + ".z", ifMissing.z);
		return result;
	}
	
	public Quaternion getVal(string key, Quaternion ifMissing) {
		Quaternion result = Utils.copy(ifMissing);
		result.x       = getVal(key + ".x", ifMissing.x);
		result.y       = getVal(key + ".y", ifMissing.y);
		result.z       = getVal(key + ".z", ifMissing.z);
		result.w       = getVal(key + ".w", ifMissing.w);
		return result;
	}
	
	
	
	
	/// <summary>
	/// The unbox requires the stored object to be a boxed int; a value of any other type throws
	/// InvalidCastException instead of falling back to ifMissing.
	/// </summary>
	public int getVal(string key, int ifMissing = 0) {
		Data data = find(key);
		if (data == null) {
			return ifMissing;
		} else {
			return ((int)data.value);
		}
	}
	
	public bool getVal(string key, bool ifMissing = false) {
		Data data = find(key);
		if (data == null) {
			return ifMissing;
		} else {
			return ((bool)data.value);
		}
	}
	
	public float getVal(string key, float ifMissing = 0.0f) {
		Data data = find(key);
		if (data == null) {
			return ifMissing;
		} else {
			return ((float)data.value);
		}
	}
	
}
