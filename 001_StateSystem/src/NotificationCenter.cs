/*
 * Keeps a shared registry from notification names to lists of observer GameObjects. Posting sends
 * a Unity message whose method name equals the notification name and passes the Notification as
 * its argument. DefaultCenter creates the registry lazily, and Shutdown drops it, so the next call
 * starts with no observers.
 */
using UnityEngine;
using System;
using System.Collections;

public class NotificationCenter
{
	private static NotificationCenter defaultCenter;
	/// <summary>
	/// Keys are notification names; each value is an ArrayList of observer GameObjects.
	/// </summary>
	private Hashtable notifications = new Hashtable();
	
	public static NotificationCenter DefaultCenter()
	{
		if(defaultCenter == null)
		{
			defaultCenter = new NotificationCenter();
		}
		
		return defaultCenter;
	}

	public static void Shutdown()
	{
		defaultCenter = null;
	}
	
	public void AddObserver(GameObject observer, string name) 
	{
		AddObserver(observer, name, null);
	}
	
	public void AddObserver(GameObject observer, string name, GameObject sender) 
	{
		// Null or empty names are logged and ignored, so nothing can register under "".
		if (name == null || name == "") 
		{
			Debug.Log("Null name specified for notification in AddObserver.");
			return;
		}
		
		// check for an existing observer list
		if (notifications[name] == null) 
		{
			notifications[name] = new ArrayList();
		}
		
		ArrayList observers = (ArrayList)notifications[name];
		// Repeated registration of the same observer for a name is ignored, so it receives each
		// post once.
		if (!observers.Contains(observer)) 
	 	{
			observers.Add(observer);
		}
	}
	
	public void RemoveObserver(GameObject observer, string name) 
	{
		ArrayList observers = (ArrayList)notifications[name];
		if (observers != null) 
		{
			if (observers.Contains(observer)) 
			{
				observers.Remove(observer);
			}
			
			// An emptied list is dropped, so later posts for that name log "not found" instead of
			// doing nothing silently.
			if (observers.Count == 0) 
			{
				notifications.Remove(name);
			}
		}
	}
	
	public void PostNotification(GameObject aSender, string aName)
	{
		PostNotification(aSender, aName, null);
	}
	
	public void PostNotification(GameObject aSender, string aName, object aData) 
	{
		Notification notification = new Notification(aSender, aName, aData);
		PostNotification(notification);
	}
	
	public void PostNotification(Notification aNotification) 
	{
		if (aNotification.name == null || aNotification.name == "") 
		{
			Debug.Log("Null name sent to PostNotification.");
			return;
		}
	
		// Names nobody observes are logged and the post is dropped; sender and data are not used
		// for filtering.
		ArrayList observers = (ArrayList)notifications[aNotification.name];
		if (observers == null)
		{
			Debug.Log("Notify list not found in PostNotification. Name: " + aNotification.name);
			return;
		}
		
		ArrayList destroyedObservers = new ArrayList();
		// A copy, so an observer that removes itself or another while handling does not shift the rest.
		object[] entries = observers.ToArray();
		for(int i = 0; i < entries.Length; i++) {
			
			object entry = entries[i];
			// The Unity null check, so destroyed GameObjects are collected as well as true nulls.
			if ((GameObject)entry == null) {
				// keep a list of the destroyed observers
				destroyedObservers.Add(entry);		
			} else {
				GameObject observer = (GameObject)entry;
				
				if (observer != null) {
					// SendMessage calls a method named after the notification on every script of
					// the observer. DontRequireReceiver avoids an error when none exists.
					observer.SendMessage(aNotification.name, aNotification, SendMessageOptions.DontRequireReceiver);
				}			
			}
		}
		
		// cleanup the destoyed observers
		for (int i = 0; i < destroyedObservers.Count; i++) {
			// Removal happens on the live list after the loop, so destroyed observers are pruned
			// lazily on the next post.
			observers.Remove(destroyedObservers[i]);
		}
	}
}
