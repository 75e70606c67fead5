/*
 * Marks a spawn spot; Character.jumpToEntryPoint finds it by GameObject name.
 */
using UnityEngine;

public class CharacterEntryPoint : MonoBehaviour
{
	void Start() {}
	void Update () {}
}
