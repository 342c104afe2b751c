// Plugin stand-ins' helper: what a native plugin answers comes on a later frame, as it does in
// Unity, never in the middle of the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginDispatcher : MonoBehaviour
{
	private static PluginDispatcher instance;
	private readonly Queue<Action> pending = new Queue<Action>();

	public static void Later(Action action)
	{
		if (!instance)
		{
			GameObject go = new GameObject("PluginDispatcher");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<PluginDispatcher>();
		}
		instance.pending.Enqueue(action);
	}

	private void Update()
	{
		int count = pending.Count;
		for (int i = 0; i < count; i++)
			pending.Dequeue()();
	}
}
