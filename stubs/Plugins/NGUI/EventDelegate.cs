// Stand-in for NGUI's EventDelegate: a list of callbacks that a tween's end or a bar's change
// runs; a one-shot callback leaves the list after it ran once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;
	bool mOneShot;

	EventDelegate(Callback call) { mCallback = call; }

	internal bool oneShot { get { return mOneShot; } }

	// Runs every callback of the list in order; a failing one is logged and the others still run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { if (del.mCallback != null) del.mCallback(); }
				catch (Exception ex) { Debug.LogError(ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.mOneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && Equals(del.mCallback, callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		ed.mOneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	internal static void Add(List<EventDelegate> list, EventDelegate ed)
	{
		foreach (EventDelegate del in list)
			if (del != null && Equals(del.mCallback, ed.mCallback)) return;
		list.Add(ed);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && Equals(del.mCallback, callback)) { list.RemoveAt(i); return true; }
		}
		return false;
	}
}
