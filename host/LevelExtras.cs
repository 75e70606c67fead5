// The level's tutorial hints and bindings, built as the engine's scene file would hold them.
using UnityEngine;

public static class LevelExtras
{
	public static void Build() {
	}
}
