// Stand-in for the Unity engine's Application, Debug, PlayerPrefs, Screen, SystemInfo and
// Cursor: paths, logging to standard output, settings kept in a file, a 1280x720 window.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by the host for the phone build.</summary>
		public static bool isMobilePlatform { get; set; }
		/// <summary>
		/// Always false here, unlike Unity, which reports true when the game runs inside the
		/// editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isConsolePlatform { get { return false; } }

		public static string persistentDataPath {
			get {
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AdventureGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

		public static void Quit() {
			Debug.Log("Application.Quit");
			Engine.quit();
		}

		/// <summary>
		/// Only prints the URL, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>Writes a blank PNG of the screen's size at the end of the frame, as no renderer runs here.</summary>
		public static void CaptureScreenshot(string filename) {
			Action capture = null;
			capture = delegate {
				Engine.onEndOfFrame -= capture;
				File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
			};
			Engine.onEndOfFrame += capture;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here, unlike Unity, which reports true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		static void write(string level, object message) {
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(level + text.Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { write("", message); }
		public static void LogWarning(object message) { write("Warning: ", message); }
		public static void LogError(object message) { write("Error: ", message); }
		public static void LogException(Exception exception) { write("Exception: ", exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace); }
	}

	public class PlayerPrefsException : Exception { }

	/// <summary>Kept in a file under the persistent data path, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, string> prefs {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
						}
					}
				}
				return values;
			}
		}

		static void save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in prefs) lines.Add(kv.Key + "\t" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n"));
			File.WriteAllLines(file, lines);
		}

		internal static void reload() { values = null; }

		public static string GetString(string key, string defaultValue = "") {
			string v;
			return prefs.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) {
			prefs[key] = value;
			save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			string v;
			int i;
			return prefs.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void DeleteAll() {
			prefs.Clear();
			save();
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public enum ScreenOrientation { LandscapeLeft = 3 }

	public static class Screen
	{
		static int _width = 1280, _height = 720;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; }

		public static Resolution currentResolution { get { return new Resolution { width = _width, height = _height, refreshRate = 60 }; } }

		public static Resolution[] resolutions {
			get {
				return new Resolution[] {
					new Resolution { width = 1024, height = 576, refreshRate = 60 },
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 }
				};
			}
		}

		/// <summary>
		/// The refresh rate argument is ignored and no window changes size; currentResolution keeps
		/// reporting 60Hz, unlike Unity, which asks the display to switch modes.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0) {
			_width = width;
			_height = height;
			fullScreen = fullscreen;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceName { get { return "no renderer"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		/// <summary>The texture set last; the host shows its name.</summary>
		public static Texture2D current { get; private set; }

		/// <summary>
		/// Hotspot and cursor mode are ignored and nothing on screen changes, unlike Unity, which
		/// replaces the visible cursor.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
	}
}
