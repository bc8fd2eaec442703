// Stand-in for the plugin's iOS notification controller: records and prints the banners shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IOSNotificationController : Singletone<IOSNotificationController>
{
	// Every banner shown, as "title: message".
	[NonSerialized] public List<string> banners = new List<string>();

	public void ShowNotificationBanner(string title, string messgae)
	{
		banners.Add(title + ": " + messgae);
		Debug.Log("Banner: " + title + ": " + messgae);
	}
}
