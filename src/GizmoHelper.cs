using UnityEngine;

public static class GizmoHelper
{
	public static void DrawLine(Vector3 a, Vector3 b, Color color)
	{
		Gizmos.color = color;
		Gizmos.DrawLine(a, b);
	}

	// A small cross at a local point of the object.
	public static void DrawMarker(GameObject go, Vector3 local)
	{
		Vector3 p = go.transform.TransformPoint(local);
		float size = 0.25f;
		Gizmos.DrawLine(p - Vector3.right * size, p + Vector3.right * size);
		Gizmos.DrawLine(p - Vector3.up * size, p + Vector3.up * size);
	}

	public static void Label(Vector3 pos, string text)
	{
#if UNITY_EDITOR
		UnityEditor.Handles.Label(pos, text);
#endif
	}
}
