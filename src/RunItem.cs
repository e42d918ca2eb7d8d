/*
 * The full pose of the body, two wheels and five shadow points at one time; Lerp rebuilds the pose
 * between two samples.
 */
using UnityEngine;

// One recorded sample of a run.
[System.Serializable]
public struct RunItem
{
	public float time;
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 wheel0_position;
	public Quaternion wheel0_rotation;
	public Vector3 wheel1_position;
	public Quaternion wheel1_rotation;
	public Vector3 shadowPos0;
	public Vector3 shadowPos1;
	public Vector3 shadowPos2;
	public Vector3 shadowPos3;
	public Vector3 shadowPos4;

	public RunItem Clone()
	{
		// A struct is copied on return, so the caller gets an independent value.
		return this;
	}

	// Sets this item to the point t (0..1) between a and b.
	public void Lerp(RunItem a, RunItem b, float t)
	{
		// Each Lerp clamps t to 0..1, so t outside that gives a or b; t 0.25 between times 2 and 6
		// gives 3.
		time = Mathf.Lerp(a.time, b.time, t);
		position = Vector3.Lerp(a.position, b.position, t);
		// Blends and then normalises, which is close to, but not exactly, a constant-speed turn.
		rotation = Quaternion.Lerp(a.rotation, b.rotation, t);
		wheel0_position = Vector3.Lerp(a.wheel0_position, b.wheel0_position, t);
		wheel0_rotation = Quaternion.Lerp(a.wheel0_rotation, b.wheel0_rotation, t);
		wheel1_position = Vector3.Lerp(a.wheel1_position, b.wheel1_position, t);
		wheel1_rotation = Quaternion.Lerp(a.wheel1_rotation, b.wheel1_rotation, t);
		shadowPos0 = Vector3.Lerp(a.shadowPos0, b.shadowPos0, t);
		shadowPos1 = Vector3.Lerp(a.shadowPos1, b.shadowPos1, t);
		shadowPos2 = Vector3.Lerp(a.shadowPos2, b.shadowPos2, t);
		shadowPos3 = Vector3.Lerp(a.shadowPos3, b.shadowPos3, t);
		shadowPos4 = Vector3.Lerp(a.shadowPos4, b.shadowPos4, t);
	}
}
