using UnityEngine;

/// <summary>
/// Opens a chapter: its title goes out as a "chapter" mail (the GUI's chapter renderer hides it by
/// itself) and the level loads. Mails wait while a level loads, so the title shows on the new level.
/// </summary>
public static class CreditsOpeningSequence {
	public static void play(string level, string chapterTitleLID) {
		SaveGame.current.add(new Mail("chapter", string.Empty, chapterTitleLID));
		SaveGame.LoadLevel(level);
	}
}
