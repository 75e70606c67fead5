using UnityEngine;
using System.Xml.Serialization;


/// <summary>
///  muss public sein für xml-serialize + XmlAttribute ist schneller als eigen..
/// </summary>
[System.Serializable]
public class Mail {
	
	[XmlAttribute("read")]
	public bool read = false;

	[XmlArray("mbAs")]
	public string[] mbAnswers;
	
	[XmlAttribute("mbR")]
	public string mbReturn;
	
	[XmlAttribute("type")]
	public string type = string.Empty; 
	
	[XmlAttribute("sLID")]
		public string subjectLID = string.Empty; 
	
	[XmlAttribute("bLID")]
		public string bodyLID = string.Empty; 
	
	[XmlAttribute("info")]
		public string debugInfo = string.Empty; 
	
	[XmlAttribute("ico")]
		public int icon = -1; 
		
	[XmlAttribute("date")]
	public System.DateTime dateTime = System.DateTime.Now; 
	
	[XmlAttribute("sn")]
	public string speakerName = string.Empty; 

	public Mail() {}
	
	public Mail(string type,
	            string subjectLID,
	            string bodyLID,
	            int icon              = -1,
	            string[] mbAnswers    = null,
	            string debugInfo      = "",
	            string speaker        = "") {
		this.type        = type;        // DIALOG, INFO, PHONE, MAIL
		this.subjectLID  = subjectLID;  // (Telefon) Name/Nummer, 
		this.bodyLID     = bodyLID;     // (Telefon) Vollzitat,
		this.icon        = icon;        // Index auf eine Zahl -> Ikone
		this.mbAnswers   = mbAnswers;   // hardcoded, erstmal unlokalisiert, von englisch deutsch sageb, weil sonst 3 sprachencodes pro text so ala. "schlüssel suchen"
		this.debugInfo   = debugInfo;   // debug, für hiero, so wird sie behandelt ohne andere sprache sweb.: "vol3/6/test/dt_01"
		this.speakerName = speaker;     // statt icon oder band über je einen zusatz? überschreibt jetzt Kopfzeile der Spalte...
		
		// Only logged, the mail is still created; the check is case-sensitive, so "dialog" passes
		// without answers.
		if (type == "DIALOG" && mbAnswers == null) {
			Debug.LogError("If Mail.type is 'DIALOG', mbAnswers can not be null!");
		}
	}
	
	/// <summary>
	/// nur info bekleistern
	/// </summary>
	public Mail(string bodyLID,
	            string speakerName = "Player") : this("info", // ein infomail, default typ
	                                                  string.Empty,
	                                                  bodyLID,
	                                                  -1,
	                                                  null,
	                                                  string.Empty,
	                                                  speakerName)
	{}
	
	/// <summary>
	/// Vergleicht nur Type ... die wichtigsten Felder ...
	/// Date(!!) wird grundsätzlich NICHT verglichen.
	/// </summary>
	public bool ContentEquals(Mail m) {
		return	(mbAnswers == null ? m.mbAnswers == null : m.mbAnswers != null && System.Linq.Enumerable.SequenceEqual(mbAnswers, m.mbAnswers)) &&
				(mbReturn  == null ?   m.mbReturn == null :  mbReturn.Equals(m.mbReturn)) &&
				 bodyLID           .Equals(m.bodyLID)		&&
				 icon              .Equals(m.icon)			&&
				 speakerName       .Equals(m.speakerName)	&&
				 subjectLID        .Equals(m.subjectLID)	&&
				 type           .Equals(m.type)			;
	}



	public override string ToString ()
	{
		return string.Format ("[Mail type={0},read={1}subj:{2},body:{3},debug:{4},speaker:{5}]", type, read, subjectLID, bodyLID, debugInfo, speakerName);
	}
}
