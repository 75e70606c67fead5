// Stand-in for Google Play Games' events: named counters of the signed-in player, kept in memory.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
		string Id { get; }
		ulong CurrentCount { get; }
	}

	public interface IEventsClient
	{
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}

	sealed class PlayGamesEvent : IEvent
	{
		public string Id { get; internal set; }
		public ulong CurrentCount { get; internal set; }
	}

	sealed class EventsClient : IEventsClient
	{
		readonly UnityEngine.SocialPlatforms.ILocalUser user;
		readonly Dictionary<string, PlayGamesEvent> events = new Dictionary<string, PlayGamesEvent>();

		internal EventsClient(UnityEngine.SocialPlatforms.ILocalUser user) { this.user = user; }

		/// <summary>Hands over the events counted so far (a copy), or NotAuthorized when nobody is signed in.</summary>
		public void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback) {
			// This stub ignores the source argument, which the real client uses to choose between
			// cache and network, and keeps counts only in memory.
			List<IEvent> list = new List<IEvent>();
			if (!user.authenticated) {
				callback(ResponseStatus.NotAuthorized, list);
				return;
			}
			foreach (PlayGamesEvent e in events.Values) list.Add(new PlayGamesEvent { Id = e.Id, CurrentCount = e.CurrentCount });
			callback(ResponseStatus.Success, list);
		}

		public void IncrementEvent(string eventId, uint stepsToIncrement) {
			if (!user.authenticated) {
				UnityEngine.Debug.Log("PlayGames: not signed in, event " + eventId + " not counted");
				return;
			}
			PlayGamesEvent e;
			if (!events.TryGetValue(eventId, out e)) {
				e = new PlayGamesEvent { Id = eventId };
				events[eventId] = e;
			}
			e.CurrentCount += stepsToIncrement;
			UnityEngine.Debug.Log("PlayGames: event " + eventId + " = " + e.CurrentCount);
		}
	}
}
