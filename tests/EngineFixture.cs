using System.IO;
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

	// Frames of 1/60 s, as the host runs them.
	public static void Frames(int n) { Commands.Frames(n); }

	// Adds a component and sets fields as the scene would (name, value pairs; private serialized ones too), through the host's
	// scene builder. On an inactive object nothing wakes until it is activated.
	public static T Add<T>(GameObject go, params object[] fields) where T : Component { return SceneBuilder.Add<T>(go, fields); }

	public static void Set(object target, string field, object value) { SceneBuilder.Set(target, field, value); }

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
