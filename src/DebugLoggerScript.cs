/*
 * Mirrors Unity log output into a child Text, keeping only the newest numberOfLines entries so the
 * on-screen log stays short. Awake keeps the first instance alive across scene loads and destroys
 * any later copy. OnEnable and OnDisable attach and detach HandleLog from the threaded log
 * callback. Each callback updates the queue, trims it and rebuilds the whole text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DebugLoggerScript : MonoBehaviour
{
	/// <summary>
	/// Static reference to the first instance; later copies destroy their own GameObject in Awake.
	/// </summary>
	public static DebugLoggerScript debugLogger;
	private Text textbox;
	private Queue messageQueue;
	public int numberOfLines = 5;

	void Awake()
	{
		textbox = GetComponentInChildren<Text>();
		messageQueue = new Queue();
		if (debugLogger == null) 
		{
			debugLogger = this;
			DontDestroyOnLoad (this);
		} 
		else if (debugLogger != this) 
		{
			Destroy (gameObject);
		}
	}

	void OnEnable()
	{
		Application.logMessageReceivedThreaded += HandleLog;
	}
	void OnDisable()
	{
		Application.logMessageReceivedThreaded -= HandleLog;
	}	


	/// <summary>
	/// Warnings are not queued. A Log adds one entry; an error, assert or exception adds its
	/// message and then its stack trace as a second entry. With numberOfLines 5, one error uses two
	/// of the five slots.
	/// </summary>
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		if( type != LogType.Warning )
		{
			messageQueue.Enqueue(type + ": " + logString);
			if (type !=  LogType.Log)
			{
				messageQueue.Enqueue(stackTrace);
			}
		}

		// Drops the oldest entries first, so only the most recent lines remain.
		while (messageQueue.Count > numberOfLines)
		{
			messageQueue.Dequeue();
		}
		
		string completeMessage = string.Empty;
		foreach(string message in messageQueue.ToArray())
		{
			completeMessage += message + "\n";
		}

		textbox.text = completeMessage;
	}

	/// <summary>
	/// Hides or shows the text only; HandleLog keeps filling the queue while it is hidden.
	/// </summary>
	public void ToggleShowDebugUI()
	{
		textbox.enabled = !textbox.enabled;
	}
	

}
