// Stand-in for the plugin's iOS rate-us popup: stays open until the host or a test answers it, then dispatches "complete".
using UnityEngine;

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class IOSRateUsPopUp : MonoBehaviour
{
	public string title;
	public string message;
	private EventDispatcherBase events;

	public static IOSRateUsPopUp Create(string title, string message)
	{
		GameObject go = new GameObject("IOSRateUsPopUp");
		DontDestroyOnLoad(go);
		IOSRateUsPopUp popup = go.AddComponent<IOSRateUsPopUp>();
		popup.title = title;
		popup.message = message;
		Debug.Log("Rate-us popup: " + title + " " + message);
		return popup;
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Events.addEventListener(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Events.removeEventListener(eventName, handler); }

	// The user's answer: closes the popup and dispatches "complete" with it.
	public void Answer(IOSDialogResult result)
	{
		Destroy(gameObject);
		Events.dispatch("complete", result);
	}

	private EventDispatcherBase Events
	{
		get
		{
			if (events == null) events = new EventDispatcherBase(this);
			return events;
		}
	}
}
