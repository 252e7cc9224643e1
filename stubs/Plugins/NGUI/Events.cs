// Replacement for NGUI (not its code): event delegates, taps and NGUITools, written from the game's
// calls. There is no touch screen: the host delivers a tap with UICamera.Tap, which sends the messages
// NGUI's camera sends (OnPress true, OnPress false, OnClick) to the tapped object; UIButtonMessage
// turns OnClick into the call it was set up for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A callback, or a method named on a target behaviour (private too; an IEnumerator method starts as a
/// coroutine on the target). Serializable with public fields, so Instantiate copies it and points
/// target at the copy.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	/// <summary>Removed from its list after it runs there.</summary>
	public bool oneShot;

	[NonSerialized] Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo method = null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(flags))
				if (m.Name == methodName && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { method = m; break; }
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
			return false;
		}
		object result;
		try { result = method.Invoke(target, null); }
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
		if (result is IEnumerator routine) target.StartCoroutine(routine);
		return true;
	}

	/// <summary>Runs every entry (an exception is logged and the rest still run); one-shot entries are then removed.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception e) { Debug.LogException(e); }
			if (del.oneShot) list.Remove(del);
		}
	}

	/// <summary>Replaces the list's entries with <paramref name="callback"/>.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Appends <paramref name="callback"/>.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	/// <summary>Removes the entries for <paramref name="callback"/>; true when there were any.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return false;
		return list.RemoveAll(d => d != null && d.mCallback != null && d.mCallback.Equals(callback)) > 0;
	}
}

/// <summary>Sends NGUI's input messages. <see cref="Tap"/> is this stand-in's entry point for the host.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Sends <paramref name="funcName"/>(<paramref name="obj"/>) to the behaviours on an active object; a missing receiver is fine.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// STAND-IN ENTRY POINT FOR THE HOST (not NGUI's API): a finger press and release on <paramref name="go"/>,
	/// delivered as NGUI's camera does: OnPress(true), OnPress(false), OnClick. An inactive object, or
	/// one whose collider is disabled, cannot be touched: nothing is sent and the result is false.
	/// </summary>
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) return false;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}
}

/// <summary>
/// Sends functionName to target (itself when target is null) on its trigger, passing the button's
/// object; by SendMessage, so private and IEnumerator methods work. An empty functionName sends nothing.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	/// <summary>A new empty object under <paramref name="parent"/>, on its layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A copy of <paramref name="prefab"/> made under <paramref name="parent"/> (its local placement kept),
	/// on the parent's layer; it wakes only if the parent is active.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null) throw new ArgumentException("The Object you want to instantiate is null.");
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	/// <summary>Destroys at the end of the frame; an object leaves its parent at once, as in NGUI.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is Transform t) obj = t.gameObject;
		if (obj is GameObject go) Detach(go);
		Object.Destroy(obj);
	}

	/// <summary>Destroys every child (see Destroy).</summary>
	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		while (t.childCount != 0)
		{
			GameObject child = t.GetChild(0).gameObject;
			Detach(child);
			Object.Destroy(child);
		}
	}

	/// <summary>Active objects' components of type <typeparamref name="T"/>.</summary>
	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	static void Detach(GameObject go)
	{
		if (go.transform.parent == null) return;
		// Leaving an inactive parent must not wake an object that is about to go.
		if (go.activeSelf && !go.activeInHierarchy) go.SetActive(false);
		go.transform.SetParent(null, true);
	}
}
