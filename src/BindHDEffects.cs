/*
 * Binding whose condition is the game's showHDEffects setting.
 */
using UnityEngine;

public class BindHDEffects : BindToSomething {
	protected override bool evaluate() {
		return TheGameSettings.inst.showHDEffects;
	}
}
