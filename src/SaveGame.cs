/*
 * Holds the game's persistent state as an XML-serialized object. It contains a two-level data
 * store keyed by scene and owner, a mailbox with a cached unread count, and root attributes that
 * menus read without loading the whole file. Static members keep the active instance in current
 * and coordinate file access. save records the scene, fires an event so listeners can write into
 * current, then writes the .dat file. load reads a file, swaps current, fires the file event and
 * loads the stored scene. Peek and getPeeks list the save files on disk, newest first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[XmlRoot("SaveGame")]
public class SaveGame
{
    /// <summary>
    /// levelEnteredFrom takes one of these two values: LoadLevel sets LEF_OTHER_LEVEL and load sets
    /// LEF_SAVEGAME.
    /// </summary>
    public const bool LEF_OTHER_LEVEL = true;
    public const bool LEF_SAVEGAME = false;
    public static string COMMENT_TEMPLATE = "\n\nDo not change this file.\n\n";
    public static bool levelEnteredFrom = LEF_OTHER_LEVEL;
    /// <summary>
    /// This is the instance that getStore callers, the mailbox methods and both events act on;
    /// newGame and a successful load replace it.
    /// </summary>
    public static SaveGame current = new SaveGame();
    /// <summary>
    /// onSaveGameEvent is fired with read=false by save and LoadLevel, before the state is written
    /// or the scene changes. onSaveGameFileEvent fires after a file has been loaded or written.
    /// </summary>
    public static event SaveGameCallback onSaveGameEvent;
    public static event SaveGameCallback onSaveGameFileEvent;

    public delegate void SaveGameCallback(SaveGame savegame, bool read);

    public static string placeSavegame(string filename = "")
    {
        return DataUtils.placeAppFile(filename, "savegames");
    }

    /// <summary>
    /// Tries basename plus a three-digit counter, for example "Game000.dat", then "Game001.dat",
    /// and stops at the first name that does not exist or after "Game099.dat".
    /// </summary>
    public static string placeNewSavegame(string basename, string extension)
    {
        int i = 0;
        string savegame;
        do
        {
            savegame = SaveGame.placeSavegame(basename + i.ToString("000") + extension);
            i++;
            Debug.Log("Looking for new File: " + savegame);
        }
        while (DataUtils.exists(savegame) && i < 100);

        return savegame;
    }

    [XmlAttribute("clientVersion")] public string __clientversion = string.Empty;
    /// <summary>
    /// The peek_ attributes sit on the root element so Peek.readData can take episode, date and
    /// label from it without deserializing the rest; peek_e defaults to 1.
    /// </summary>
    [XmlAttribute("peek_e")] public int __peek_e = 1;
    [XmlAttribute("peek_d")] public DateTime __peek_d = DateTime.Now;
    [XmlElement("COMMENT")] public string __comment = COMMENT_TEMPLATE;
    [XmlAttribute("peek_n")] public string label = string.Empty;

    /// <summary>
    /// Stamps version, comment and time before writing, so each file records when it was saved. The
    /// basename "+" matches the new-save Peek and picks the first free GameNNN.dat.
    /// </summary>
    public void __saveFile(string basename)
    {
        Debug.Log("Saving SaveGame...");
        this.__clientversion = Game.VERSION;
        this.__comment = COMMENT_TEMPLATE;
        this.__peek_d = DateTime.Now;
        string path;
        if(basename.Equals("+"))
        {
            // find the first free slot name
            path = placeNewSavegame("Game", ".dat");
        }
        else
        {
            path = placeSavegame(basename + ".dat");
        }
        DataUtils.saveXMLFile(path, this);
        // The screenshot path is the .dat name with a .dap extension, which is the file
        // Peek.thumbnail loads and Peek.deleteFile removes.
        Pixelation.screenshotPath = Path.ChangeExtension(path, ".dap");
    }

    public static SaveGame __loadFile(string basename)
    {
        Debug.Log("Loading SaveGame...");
        // The as cast yields null whenever the loaded result is null or not a SaveGame, and load
        // treats that as failure.
        SaveGame sg = DataUtils.loadXMLFile(placeSavegame(basename + ".dat"), typeof(SaveGame)) as SaveGame;
		if(sg != null) {
			sg.__comment = COMMENT_TEMPLATE;
		}
		return sg;
    }

    /// <summary>
    /// Summary of one save file for menu lists. The parameterless constructor stands for an empty
    /// slot, whose basename "+" makes __saveFile choose a new file name.
    /// </summary>
    public class Peek
    {
        private string path;
        public string basename;
        public string name;
		private int latestepisode;
		public DateTime datetime;

        public Peek()
        {
            this.path = string.Empty;
            this.basename = "+";
            this.name = Lang.get("menu.newSaveGameLabel");
            this.datetime = DateTime.Now;
        }

        /// <summary>
        /// The name is resolved in order: the default label, then a non-empty peek_n from the file,
        /// then the autosave label for basename "auto", which wins over both. The date starts as
        /// the file's modification time and is replaced by peek_d when that parses.
        /// </summary>
        public Peek(string path)
        {
            this.path = path;
            this.basename = Path.GetFileNameWithoutExtension(path);
            this.name = Lang.get("menu.defaultSaveGameLabel");
            this.datetime = DataUtils.modDate(placeSavegame(path));
            this.readData();

            if (this.isAutosave)
            {
                this.name = Lang.get("menu.autoSaveGameLabel");
            }
        }

        private void readData()
        {
            using (XmlTextReader r = new XmlTextReader(SaveGame.placeSavegame(this.path)))
            {
                // A null resolver keeps the reader from fetching external resources, such as
                // referenced DTDs, while it scans the header.
                r.XmlResolver = null;
                try
                {
                    while (r.Read())
                    {
                        if (r.NodeType == XmlNodeType.Element)
                        {
                            if (r.Name.Equals("SaveGame"))
                            {
                                if (r.HasAttributes)
                                {
                                    for (int i = 0; i < r.AttributeCount; i++)
                                    {
                                        r.MoveToAttribute(i);
                                        if (r.Name.Equals("peek_e"))
                                        {
                                            // TryParse leaves latestepisode at 0 when the value is
                                            // not a number, and episode then shows as empty.
                                            int.TryParse(r.Value, out this.latestepisode);
                                        }
                                        else if (r.Name.Equals("peek_d"))
                                        {
                                            DateTime peekDate;
                                            if (DateTime.TryParse(r.Value, out peekDate))
                                            {
                                                this.datetime = peekDate;
                                            }
                                        }
                                        else if (r.Name.Equals("peek_n") && r.Value.Length > 0)
                                        {
                                            this.name = r.Value;
                                        }
                                    }
                                }
                                // Stops after the first SaveGame element, so only the root's
                                // attributes are ever read.
                                break;
                            }
                        }
                    }
                }
                catch (XmlException e)
                {
                    // A malformed file is only logged; the peek keeps the defaults set before
                    // readData ran.
                    Debug.LogException(e);
                }
            }
        }

        public string timestamp
        {
            get
            {
                // Formats as a two-digit day, abbreviated month name, four-digit year and 24-hour
                // time; the month name follows the current culture.
                return this.datetime.ToString("dd MMM yyyy HH:mm");
            }
        }

        public string episode
        {
            get
            {
                return this.latestepisode > 0 ? Lang.get("menu.sgdlg.episode") + " " + this.latestepisode : string.Empty;
            }
        }

        public int episodeNr
        {
            get
            {
                return this.latestepisode;
            }
        }

        public Texture2D thumbnail
        {
            get
            {
                // Reads the .dap file from disk on every access and returns null when it is
                // missing or unreadable, so each access repeats the file read.
                return loadPNG(SaveGame.placeSavegame(Path.ChangeExtension(this.path, ".dap")));
            }
        }

        private Texture2D loadPNG(string placedFilePath)
        {
            Texture2D tex = null;
            byte[] fileData;

            try
            {
                if(DataUtils.exists(placedFilePath))
                {
                    fileData = File.ReadAllBytes(placedFilePath);
                    // The 2×2 size is only a placeholder; LoadImage replaces it with the decoded
                    // image's dimensions.
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(fileData);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return tex;
        }

        public bool isAutosave
        {
            get
            {
                return this.basename.Equals("auto");
            }
        }

        /// <summary>
        /// Removes the .dat file and the .dap thumbnail beside it, each only if it exists.
        /// </summary>
        public void deleteFile()
        {
            string datFile = placeSavegame(this.path);

            // Check if file exists with its full path
            if (File.Exists(datFile) && Path.HasExtension(".dat"))
            {
                // If file found, delete it
                Debug.Log("Delete file: " + datFile);
                File.Delete(datFile);
            }

            string dapFile = Path.ChangeExtension(datFile, ".dap");

            if (File.Exists(dapFile) && Path.HasExtension(".dap"))
            {
                // If file found, delete it
                Debug.Log("Delete file: " + dapFile);
                File.Delete(dapFile);
            }
        }
    }

    /// <summary>
    /// Compares in reverse so List.Sort puts the newest first: when a is later than b it returns -1
    /// and a sorts before b.
    /// </summary>
    private static int peekCompare(Peek a, Peek b)
    {
        if (a.datetime < b.datetime)
        {
            return 1;
        }

        if(a.datetime > b.datetime)
        {
            return -1;
        }

        return 0;
    }

    private static string[] datFileList
    {
        get
        {
            return DataUtils.list(placeSavegame(), ".dat");
        }
    }

    /// <summary>
    /// Hidden names both start and end with an underscore, so "_system_.dat" is hidden while
    /// "_draft.dat" is listed.
    /// </summary>
    private static bool isHiddenDatFile(string filename)
    {
        return Path.GetFileNameWithoutExtension(filename).StartsWith("_") && Path.GetFileNameWithoutExtension(filename).EndsWith("_");
    }

    /// <summary>
    /// Building each Peek opens its file to read the header, so the cost grows with the number of
    /// saves.
    /// </summary>
    public static List<Peek> getPeeks()
    {
        List<Peek> peeks = new List<Peek>();
        
        foreach(string filename in datFileList)
        {
            if(isHiddenDatFile(filename)) {
                continue;
            }

            Peek p = new Peek(filename);
            peeks.Add(p);
        }

        peeks.Sort(peekCompare);

        return peeks;
    }

    public static int count(bool excludeHidden = true)
    {
        int nr = 0;
        foreach (string filename in datFileList)
        {
            // Applies the same underscore rule as isHiddenDatFile; with excludeHidden false, every
            // .dat file counts.
            if (excludeHidden && Path.GetFileNameWithoutExtension(filename).StartsWith("_") && Path.GetFileNameWithoutExtension(filename).EndsWith("_"))
            {
                continue;
            }
            nr++;
        }
        return nr;
    }

    public static bool exists(string basename)
    {
        return DataUtils.exists(placeSavegame(basename + ".dat"));
    }

    /// <summary>
    /// Returns the file's modification time, not the peek_d stored inside, as day.month.year with
    /// time to the second, or an empty string when there is no such file.
    /// </summary>
    public static string datetime(string basename)
    {
        if(DataUtils.exists(placeSavegame(basename + ".dat")))
        {
            return DataUtils.modDate(placeSavegame(basename + ".dat")).ToString("dd.MM.yyyy HH:mm:ss");
        }

        return string.Empty;
    }

    /// <summary>
    /// Not serialized: nextMail sets it and markCurrentMailRead uses it, so it is null after a
    /// load.
    /// </summary>
    [XmlIgnore] public Mail selectedMail = null;

    /// <summary>
    /// The owner id comes from the owner's type. A GameObject gives its name, a MonoBehaviour gives
    /// "ObjectName/TypeName", null gives "null", and anything else gives its ToString, so a string
    /// owner is used as it is. Objects sharing a name, and type for behaviours, share one slot.
    /// </summary>
    public DataList getStore(object owner, string domain = "")
    {
        string id;
        if(owner is GameObject)
        {
            id = ((GameObject)owner).name;
        } else if(owner is MonoBehaviour)
        {
            id = ((MonoBehaviour)owner).gameObject.name + "/" + ((MonoBehaviour)owner).GetType().Name;
        } else if(owner == null)
        {
            id = "null";
        } else
        {
            id = owner.ToString();
        }

        // The owner "*" always goes to the domain "*", ignoring the domain argument; save and load
        // keep currentLevel there so it does not depend on the scene. Otherwise an empty domain
        // means the active scene.
        if(id.Equals("*"))
        {
            domain = "*";
        }
        else if (domain.Length == 0)
        {
            domain = SceneManager.GetActiveScene().name;
        }

        // The store has two levels under dataSlots: domain, then owner id. For example, a Door
        // component on object "Gate" in scene "Level1" maps to dataSlots["Level1"]["Gate/Door"].
        DataList domains = this.dataSlots.findOrCreate(domain).sublist;
        DataList slot = domains.findOrCreate(id).sublist;

        return slot;
    }

    protected void testData()
    {
        DataList slot = this.getStore("Cube", "Scene123");
        slot.findOrCreate("name").value = "NameOfACube";
        slot = this.getStore("Cube2_samescene", "Scene123");
        slot.findOrCreate("name").value = "NameOfASecondCube";
        slot = this.getStore("Cube", string.Empty);
        slot.findOrCreate("name").value = "ACubeInCurrentScene";
        slot = this.getStore("Sphere", "Scene456");
        slot.findOrCreate("name").value = "ASphereInAnotherScene";
    }

    [XmlArray("DataSlots")] public DataList dataSlots = new DataList();

    [XmlArray("Mailbox")] public List<Mail> mailbox = new List<Mail>();

    public void debugCreateTestMails()
    {
        Debug.Log("create testmails...");
        this.add(new Mail("info", "1.Notification", "Info: Hello World.", -1));
        this.add(new Mail("info", "2.Notification", "2nd message in same window.", -1));
        this.add(new Mail("over", "3.Notification", "Overlay: Lalala.", -1));
        this.add(new Mail("letter", "4.Notification", "Overlay: Letter.\nMay contain breaks.", -1));
        this.add(new Mail("chapter", "5.Notification", "Chapter Overlay: Auto-Hides", -1));
    }

    /// <summary>
    /// -1 marks the unread count as stale, and countUnreadMails rebuilds it on demand. Code that
    /// changes a mail's read flag or the mailbox list directly must call clearCache, or the count
    /// stays outdated.
    /// </summary>
    private int numUnread = -1;

    public Mail add(Mail newMail)
    {
        this.mailbox.Add(newMail);
        clearCache();
        return newMail;        
    }

    public void add(List<Mail> mails)
    {
        foreach (Mail mail in mails)
        {
            this.add(mail);
        }
    }

    /// <summary>
    /// Returns the stored mail when one already has equal content, so repeated calls add a mail
    /// only once and callers get the stored instance.
    /// </summary>
    public Mail addOnce(Mail mail)
    {
        foreach(Mail m in this.mailbox)
        {
            if(m.ContentEquals(mail))
            {
                return m;
            }
        }
        return this.add(mail);
    }

    public int countUnreadMails()
    {
        if(this.numUnread < 0)
        {
            this.numUnread = 0;
            foreach (Mail m in this.mailbox)
            {
                if (!m.read)
                {
                    this.numUnread++;
                }
            }
        }

        return this.numUnread;
    }

    /// <summary>
    /// Selects the first unread mail in mailbox order, or null when none is unread;
    /// markCurrentMailRead then marks that selection.
    /// </summary>
    public Mail nextMail()
    {
        this.selectedMail = peekNextMail();
        return this.selectedMail;
    }

    public Mail peekNextMail()
    {
        Mail next = null;
        // The cached count lets this skip the scan entirely when nothing is unread.
        if(countUnreadMails() > 0)
        {
            foreach (Mail m in this.mailbox)
            {
                if (!m.read)
                {
                    next = m;
                    break;
                }
            }
        }
        return next;
    }

    public void markCurrentMailRead()
    {
        if (this.selectedMail == null) {
            return;
        }

        this.selectedMail.read = true;
        clearCache();
    }

    public void clearCache()
    {
        this.numUnread = -1;
    }

    /// <summary>
    /// Returns the first mail whose bodyLID matches, or null if none does.
    /// </summary>
    public Mail findMailByBID(string bodyLID)
    {
		foreach(Mail m in this.mailbox)
		{
			if(m.bodyLID.Equals(bodyLID))
			{
                return m;
			}
		}
        return null;
    }

    /// <summary>
    /// Starts true. load and LoadLevel set it true again, and within this class only load's
    /// failed-file branch sets it false.
    /// </summary>
    private static bool _isLoading = true;

    public static bool isLoading { 
        get {
            return _isLoading;
        }
        set {
            Debug.Log("SaveGame.isLoading:=" + value);
            _isLoading = value;
        }
    }

    public static void fireSaveGameLoadNotification()
    {
        Debug.LogWarning("2.FIRE LOAD");
        if (SaveGame.onSaveGameEvent != null)
        {
            SaveGame.onSaveGameEvent(SaveGame.current, true);
        }
    }

    public static void fireSaveGameSaveNotification()
    {
        Debug.LogWarning("2.FIRE SAVE");
        if (SaveGame.onSaveGameEvent != null)
        {
            SaveGame.onSaveGameEvent(SaveGame.current, false);
        }
    }

    public static void fireSaveGameLoadFileNotification()
    {
        Debug.LogWarning("2.FIRE LOAD FILE");
        if (SaveGame.onSaveGameFileEvent != null)
        {
            SaveGame.onSaveGameFileEvent(SaveGame.current, true);
        }
        // After the listeners run, a Feedback record carrying the active scene name is created and
        // submitted.
        Feedback fb = new Feedback(1002, SceneManager.GetActiveScene().name, null);
        fb.submit();
    }

    public static void fireSaveGameSaveFileNotification()
    {
        Debug.LogWarning("2.FIRE SAVE FILE");
        if (SaveGame.onSaveGameFileEvent != null)
        {
            SaveGame.onSaveGameFileEvent(SaveGame.current, false);
        }
        // The detail string joins the scene and main camera names with a semicolon, using
        // "(noCam)" when there is no main camera.
        Feedback fb = new Feedback(1003, SceneManager.GetActiveScene().name + ";" + ((Camera.main != null) ? Camera.main.name : "(noCam)"), null);
        fb.submit();
    }

    /// <summary>
    /// Replaces current with a fresh instance that has an empty store and mailbox; no file is
    /// touched.
    /// </summary>
    public static void newGame()
    {
        current = new SaveGame();
    }

    /// <summary>
    /// Runs in order: turn isLoading on, read the file, swap current, then fire the file event so
    /// listeners see the new state. It then reads currentLevel from the "*" store, defaulting to
    /// "START", and starts loading that scene asynchronously. A missing or unreadable file returns
    /// false with isLoading reset; a scene that cannot start loading leads to the MainFatalError
    /// scene and a false result.
    /// </summary>
    public static bool load(string saveGameName = "savegame")
    {
        isLoading = true;
        SaveGame csg = SaveGame.__loadFile(saveGameName);

        if (csg == null)
        {
            Debug.LogError("Could not load savegame " + saveGameName + "!");
            SaveGame.isLoading = false;
            return false;
        }

        SaveGame.current = csg;

        SaveGame.fireSaveGameLoadFileNotification();

        string savegameLevelname = (string)current.getStore("*").getVal("currentLevel", "START");
        
        levelEnteredFrom = LEF_SAVEGAME;
        AsyncOperation op = SceneManager.LoadSceneAsync(savegameLevelname);
        if(op == null)
        {
            Debug.LogError("Stop! Could not load savegame level " + savegameLevelname + "! Going to error message level.");
            SceneManager.LoadScene("MainFatalError");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The current scene goes into the "*" store first so load can return to it. The save event
    /// then lets listeners copy their state into current before __saveFile serializes it. Passing
    /// fireFileNotification false skips the file event and its Feedback record.
    /// </summary>
    public static void save(string saveGameName = "savegame", bool fireFileNotification = true)
    {
        current.getStore("*").setVal("currentLevel", SceneManager.GetActiveScene().name);
        SaveGame.fireSaveGameSaveNotification();
        SaveGame.current.__saveFile(saveGameName);
        if(fireFileNotification)
        {
            SaveGame.fireSaveGameSaveFileNotification();
        }
    }

    public static bool hasSaveGame(string saveGameName = "savegame")
    {
        return SaveGame.exists(saveGameName);
     }

    /// <summary>
    /// Fades only when both the argument and any SceneDefinition in the scene allow it. A request
    /// for the level already pending returns early, so repeated calls during the fade do not stack
    /// loads.
    /// </summary>
    public static void LoadLevel(string levelname, bool fadeOut = true)
    {
        SceneDefinition sd = GameObject.FindObjectOfType<SceneDefinition>();
        if (sd)
        {
            fadeOut = fadeOut && sd.fadeOut;
        }

        if (SaveGame.loadLevel_levelname == levelname)
        {
            return;
        }
        SaveGame.loadLevel_levelname = levelname;

        // Fires the save event without writing a file, so listeners can store their state in
        // current before the scene changes.
        SaveGame.fireSaveGameSaveNotification();
        SaveGame.isLoading = true;

        Debug.Log("------- LOADING NEW LEVEL: " + levelname + ", with fading: " + fadeOut + " --------");
        levelEnteredFrom = LEF_OTHER_LEVEL;
        if (fadeOut)
        {
            // Defers the actual scene load until the screen has faded to black over one second.
            ScreenFader.fadeToBlackThenCall(SaveGame.LoadLevel_Now, 1.0f);
        }
        else
        {
            LoadLevel_Now();
        }
    }

    private static void LoadLevel_Now()
    {
        Debug.Log("- Execute loadLevel now, jump to " + SaveGame.loadLevel_levelname);
        SceneManager.LoadScene(SaveGame.loadLevel_levelname);
        // Clearing the pending name lets the same level be requested again later.
        SaveGame.loadLevel_levelname = string.Empty;
    }

    /// <summary>
    /// Empty while no level change is pending.
    /// </summary>
    private static string loadLevel_levelname = string.Empty;

    public static void debugS()
    {
        Debug.Log("Found .dat files:");
        foreach (string filename in SaveGame.datFileList)
        {
            // Tags each file as System or User using the hidden-name rule.
            Debug.Log("- " + filename + " " + (isHiddenDatFile(filename) ? "(System)" : "(User)"));
        }
    }

    public void debug()
    {
        Debug.Log("Savegame dump: " + DataUtils.saveXMLString(this));
    }
}
