// Stand-in for NGUI, which can't be had here: EventDelegate, a method call wired to a button or toggle.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	MonoBehaviour mTarget;
	string mMethodName;
	string mArgument;
	bool mHasArgument;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public EventDelegate(MonoBehaviour target, string methodName, string argument) : this(target, methodName)
	{
		mArgument = argument;
		mHasArgument = true;
	}

	/// <summary>Calls the named method (public or not) on the target, with the argument when one is wired.</summary>
	public void Execute()
	{
		if (mTarget == null) return;
		Type[] types = mHasArgument ? new Type[] { typeof(string) } : Type.EmptyTypes;
		object[] args = mHasArgument ? new object[] { mArgument } : null;
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(mMethodName, flags | BindingFlags.DeclaredOnly, null, types, null);
			if (method == null) continue;
			try
			{
				method.Invoke(mTarget, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return;
		}
		Debug.LogWarning("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName);
	}
}
