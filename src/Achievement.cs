/*
 * Tracks achievement progress as a bit pattern kept in the save game's "flags" store, and reports
 * completion to the active Social platform once the stored bits equal requiredPattern.
 * AchievementTrigger components call setFlag to set or clear bits. The static half keeps a list of
 * event IDs. syncEventCache fills it from Google Play Games when that platform is active, and
 * hasEvent reads from it. recordEvent writes new events either to Google Play or, on other
 * platforms, to the same "flags" store under the event ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

public class Achievement : MonoBehaviour {
	public string key = string.Empty;
	
	/// <summary>
	/// Target bit pattern. Completion is reported only when the stored value equals it exactly, so
	/// any extra set bit blocks completion: requiredPattern 3 needs bits 1 and 2 and nothing else.
	/// </summary>
	public int requiredPattern = 1;
	
	/// <summary>
	/// Backed by the save game under key, so every Achievement with the same key shares one
	/// pattern; a key that was never set reads as 0.
	/// </summary>
	public int currentPattern {
		get {
			DataList s = SaveGame.current.getStore("flags");
			return s.getVal(key,0);
		}
		set {
			DataList s = SaveGame.current.getStore("flags");
			s.setVal(key,value);
		}
	}
	
	// Mode to change the pattern (0|1|0)
	public void setFlag(int bitmask,bool clear=false) {
		int val = currentPattern;
		
		// Change bit
		if(clear) {
			val = val & (~bitmask);
		} else {
			val = val | bitmask;
		}
		
		// Unchanged value
		if(val == currentPattern) return;
		// Reaching here means the bits changed, so repeating setFlag with the same mask never
		// reports completion a second time.
		currentPattern = val;
		
		// Check for success
		if(currentPattern == requiredPattern) {
			try {
				// Reports 100 percent progress. The callback only logs the outcome, and any thrown
				// exception is logged rather than passed on.
				Social.ReportProgress(key,100.0,delegate(bool success) { Debug.Log("Gain Achievement complete #" + key + (success ? ": success" : ": fail")); });
			} catch(Exception ex) {
				Debug.LogWarning("Gain Achievement complete #" + key + " failed: " + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
	
	// mode to read pattern of achievement
	public bool getFlag(int bitmask) {
		return ((currentPattern & bitmask) == bitmask);
	}
	
	private class EventCache {
		public string ID = string.Empty;
		public EventCache(string id) { ID = id; }
	}
	
	private static List<EventCache> cachedEvents = new List<EventCache>();
	
	/// <summary>
	/// Guards against overlapping fetches. A call made while a fetch is running returns at once and
	/// never invokes its whenDone.
	/// </summary>
	public static bool isSyncing = false;
	
	public static void syncEventCache(Utils.Callback whenDone=null) {
		if(isSyncing) return;
		isSyncing = true;
		
		// Cleared before the fetch, so until the callback fills it again hasEvent falls back to
		// the save game.
		cachedEvents.Clear();
		
		if(Social.Active is PlayGamesPlatform) {
			try {
				PlayGamesPlatform.Instance.Events.FetchAllEvents(GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork, delegate (GooglePlayGames.BasicApi.ResponseStatus status, List<GooglePlayGames.BasicApi.Events.IEvent> events) {
					Debug.Log("Fetched Google events: " + status);
					foreach(GooglePlayGames.BasicApi.Events.IEvent ev in events) {
						// Only events with a count above zero are cached, which matches the "has
						// happened" test that hasEvent applies.
						if(ev.CurrentCount > 0) cachedEvents.Add(new EventCache(ev.Id));
						Debug.Log("- G-Event: " + ev.Id + "=" + ev.CurrentCount);
					}
					
					isSyncing = false;
					if(whenDone != null) whenDone.Invoke();
				});
			} catch(Exception ex) {
				Debug.LogWarning("GooglePlayService boot error: " + ex.Message + "\n" + ex.StackTrace);
				
				isSyncing = false;
				if(whenDone != null) whenDone.Invoke();
			}
		} else {
			isSyncing = false;
			if(whenDone != null) whenDone.Invoke();
		}
	}
	
	public static bool hasEvent(string eventID) {
		// A non-empty cache decides alone: an ID missing from it returns false even if the save
		// game holds it.
		if(cachedEvents.Count > 0) { // From Google...
			foreach(EventCache ec in cachedEvents) {
				Debug.Log("xxx google / testing " + ec.ID + "=" + eventID);
				if(ec.ID.Equals(eventID)) {
					return true;
				}
			}

			return false;
		} // From save game
		
		DataList s = SaveGame.current.getStore("flags");
		return (s.getVal(eventID,0) > 0);
	}
	
	public static void recordEvent(string eventID) {
		if(hasEvent(eventID)) return;
		
		if(Social.Active is PlayGamesPlatform) {
			PlayGamesPlatform.Instance.Events.IncrementEvent(eventID, 1);
			cachedEvents.Add(new EventCache(eventID));
		} else {
			DataList s = SaveGame.current.getStore("flags");
			// Any value from 1 to 254 counts as recorded, since hasEvent only checks for a value
			// above 0.
			s.setVal(eventID,UnityEngine.Random.Range(1,255));
		}
	}
}
