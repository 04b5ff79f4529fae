/*
 * Holds one posted message: sender GameObject, notification name, and optional data, null unless
 * given.
 */
using UnityEngine;

public class Notification
{ 
	public GameObject sender;
	public string name;
	public object data;

	public Notification(GameObject aSender, string aName)
	{
		sender = aSender;
		name = aName;
		data = null;
	}

	public Notification(GameObject aSender, string aName, object aData)
	{
		sender = aSender;
		name = aName;
		data = aData;
	}
}
