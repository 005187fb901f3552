using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Base of every test class: xunit makes a new instance per test, so each test starts from an empty engine
// (no objects, assets or errors, time 0) on the default screen and platform, with its prints kept in Out.
public abstract class EngineFixture
{
	protected readonly StringWriter Out = new StringWriter();

	protected EngineFixture()
	{
		Engine.Reset();
		Engine.SetScreen(480, 800);
		Engine.SetPlatform(RuntimePlatform.Android, false);
		Engine.Out = Out;
	}

	// Frames of 1/60 s.
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step(1f / 60);
	}

	// Adds a component and sets fields as the scene would (name, value pairs; private serialized ones too).
	// On an inactive object nothing wakes until it is activated.
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	public static void Set(object target, string field, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new System.MissingFieldException(target.GetType().Name, field);
	}

	public static GameObject Inactive(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}
}
