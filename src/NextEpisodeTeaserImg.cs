/*
 * Enables the listed slide components only once the episode named by code has been reached,
 * checking at Start and whenever sync is called; a click plays slideNumber of the credits closing
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class NextEpisodeTeaserImg : MonoBehaviour {

	public int slideNumber;
	public string code = string.Empty;
	public List<MonoBehaviour> slideCompos = new List<MonoBehaviour>();

	public void sync()
	{
		bool enbl = CreditsClosingSequence.reachedEpisodeOnce (code);
		foreach (MonoBehaviour comp in slideCompos) {
			comp.enabled = enbl;
		}
	}

	void Start()
	{
		sync ();
	}

	public void OnClick()
	{
		CreditsClosingSequence.play (slideNumber, true);
	}
}
