using UnityEngine;

public class CA_Wooddrama_Bugfix_1_8 : MonoBehaviour {

	// Use this for initialization
	private void Start () {
		bugfix_1_8();
	}

	private void bugfix_1_8() {
		if(Game.isNewerVersion(SaveGame.current.__clientversion, "1.8.0.0")) {
			Debug.Log(GetType().Name+" no hotfix needed, savegame version is after 1.8 ("+SaveGame.current.__clientversion+")");
			return;
		}

		bugfix_1_8__fixMail("wooddrama.dlg.0w");
		bugfix_1_8__fixMail("wooddrama.dlg.1m");
		bugfix_1_8__fixMail("wooddrama.dlg.2w");
		bugfix_1_8__fixMail("wooddrama.dlg.3m");
		bugfix_1_8__fixMail("wooddrama.dlg.4w");
		bugfix_1_8__fixMail("wooddrama.dlg.5m");
		bugfix_1_8__fixMail("wooddrama.dlg.6w");
		bugfix_1_8__fixMail("wooddrama.dlg.7m");
		bugfix_1_8__fixMail("wooddrama.dlg.8m");
		bugfix_1_8__fixMail("wooddrama.dlg.9w");
		bugfix_1_8__fixMail("wooddrama.dlg.10p");
		bugfix_1_8__fixMail("wooddrama.dlg.11w");
		bugfix_1_8__fixMail("wooddrama.dlg.12p");
		bugfix_1_8__fixMail("wooddrama.dlg.13w");
		bugfix_1_8__fixMail("wooddrama.dlg.14w");
		bugfix_1_8__fixMail("wooddrama.dlg.15p");
	}

	/// <summary>
	/// Loops until findMailByBID returns null. The first pass only looks the key up, and each later
	/// pass removes the mail found before and searches again. Several mails with the same key are
	/// therefore all removed, and a key that is absent does nothing.
	/// </summary>
	private void bugfix_1_8__fixMail(string bid) {
		Mail m = null;
		do {
			if(m != null) {
				Debug.Log("Bugfixing 1.8: remove Wooddrama mail "+bid);
				SaveGame.current.mailbox.Remove(m);
			}
			m = SaveGame.current.findMailByBID(bid);
		} while(m != null);
	}
}
