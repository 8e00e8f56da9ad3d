/*
 * Runtime state of one item: its config plus events, with every count change broadcast to
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemData {
	public ItemConfig config;
	
	public EventsController.IntEvent 		countChanged = new EventsController.IntEvent();
	public UnityEvent 						use = new UnityEvent();
	public UnityEvent 						purchase = new UnityEvent();
	
	private int _count;
	
	public int count {
		get { return _count; }
		set {
			// Listeners are notified on every set, even when the value has not changed.
			_count = value;
			
			countChanged.Invoke(_count);
		}
	}
	
	public ItemType type {
		get { return config.type; }
	}
}
