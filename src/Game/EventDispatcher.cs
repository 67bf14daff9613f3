using System.Collections.Generic;
using UnityEngine;


namespace Game {

	/// <summary>
	/// Static registry mapping each event type to its observers; the map is created on the first
	/// listenForEvent.
	/// </summary>
	public class EventDispatcher {
		
		private static Dictionary<Events, List<EventObserver>> observers;
		
		public static void listenForEvent(Events eventType, EventObserver observer) {
			if(observers == null) {
				observers = new Dictionary<Events, List<EventObserver>>();
			}
			if(!observers.ContainsKey(eventType)) {
				observers.Add(eventType, new List<EventObserver>());
			}
			observers[eventType].Add(observer);
		}
		
		
		/// <summary>
		/// Assumes listenForEvent has already run at least once, since observers is not created
		/// here.
		/// </summary>
		public static void remove(Events eventType, EventObserver observer) {
			if(observers.ContainsKey(eventType)) {
				List<EventObserver> list = observers[eventType];
				list.Remove(observer);
			}
		}
		
		
		public static void dispatch(Events eventType) {
			if(observers != null && observers.ContainsKey(eventType)) {
				// Iterates over a copy so observers can remove themselves inside onEvent without
				// breaking the loop. Observers destroyed with an earlier scene are skipped.
				foreach(EventObserver observer in observers[eventType].ToArray()) {
					if((observer as Object) != null) {
						observer.onEvent(eventType);
					}
				}
			}
		}
	}


}
