// Stand-in for NGUI: widgets, buttons, root, grid, panel, input, the click entry point and the helper statics src uses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] float m_Alpha = 1f;
	public float alpha { get { return m_Alpha; } set { m_Alpha = System.MathF.Max(0f, System.MathF.Min(1f, value)); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string m_Text = "";
	public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string m_SpriteName = "";
	public string spriteName { get { return m_SpriteName; } set { m_SpriteName = value; } }

	// The pixel size of the atlas sprite is unknown here; what remains of the job is snapping to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(System.MathF.Round(p.x), System.MathF.Round(p.y), p.z);
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string m_Text = "";
	public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
}

public class UIPanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int activeHeight { get { return manualHeight; } }
}

public class UIButton : MonoBehaviour
{
	[SerializeField] bool m_IsEnabled = true;
	public bool isEnabled { get { return m_IsEnabled; } set { m_IsEnabled = value; } }
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}

public static class UICamera
{
	// An NGUI click on go, as a touch on its collider would give.
	public static void Click(GameObject go)
	{
		if (go == null) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// Active children, in name order, one cell apart along x.
	public void Reposition()
	{
		var children = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) children.Add(t);
		int i = 0;
		foreach (Transform t in children.OrderBy(c => c.name, System.StringComparer.Ordinal))
			t.localPosition = new Vector3(cellWidth * i++, 0f, t.localPosition.z);
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			go.transform.PlaceUnder(parent.transform);
			go.layer = parent.layer;
		}
		return go;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		return min == max ? min : Random.Range(min, max + 1);
	}
}

public static class NGUIMath
{
	// A widget covers its lossy scale around its world position (NGUI 2 widgets take their size from the scale).
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
		foreach (UIWidget w in widgets)
		{
			Vector3 c = w.transform.position, h = w.transform.lossyScale * 0.5f;
			h = new Vector3(System.MathF.Abs(h.x), System.MathF.Abs(h.y), System.MathF.Abs(h.z));
			min = new Vector3(System.MathF.Min(min.x, c.x - h.x), System.MathF.Min(min.y, c.y - h.y), System.MathF.Min(min.z, c.z - h.z));
			max = new Vector3(System.MathF.Max(max.x, c.x + h.x), System.MathF.Max(max.y, c.y + h.y), System.MathF.Max(max.z, c.z + h.z));
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
