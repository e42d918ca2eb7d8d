/*
 * Flattens a RunItem into floats and back, losing z positions and any rotation not about z, and
 * folds items field by field into bounds: SetHighValues or SetLowValues seed every field with an
 * extreme, then CompareLowerThan or CompareHigherThan keep each field's minimum or maximum against
 * another item. The field-wide steps go through reflection, so every public field must stay a
 * float.
 */
using UnityEngine;
using System.Reflection;

// A RunItem stored as floats only: 2D positions and z angles.
[System.Serializable]
public struct RunItem_Crunched
{
	public float time;
	public float posX;
	public float posY;
	public float rotZ;
	public float wheel0_posX;
	public float wheel0_posY;
	public float wheel0_rotZ;
	public float wheel1_posX;
	public float wheel1_posY;
	public float wheel1_rotZ;
	public float shadowPos0_x;
	public float shadowPos0_y;
	public float shadowPos1_x;
	public float shadowPos1_y;
	public float shadowPos2_x;
	public float shadowPos2_y;
	public float shadowPos3_x;
	public float shadowPos3_y;
	public float shadowPos4_x;
	public float shadowPos4_y;

	public void FromRunItem(RunItem item)
	{
		time = item.time;
		posX = item.position.x;
		posY = item.position.y;
		// eulerAngles gives 0..360, so a -30 degree turn is stored as 330; ToRunItem rebuilds the
		// same rotation from it.
		rotZ = item.rotation.eulerAngles.z;
		wheel0_posX = item.wheel0_position.x;
		wheel0_posY = item.wheel0_position.y;
		wheel0_rotZ = item.wheel0_rotation.eulerAngles.z;
		wheel1_posX = item.wheel1_position.x;
		wheel1_posY = item.wheel1_position.y;
		wheel1_rotZ = item.wheel1_rotation.eulerAngles.z;
		shadowPos0_x = item.shadowPos0.x;
		shadowPos0_y = item.shadowPos0.y;
		shadowPos1_x = item.shadowPos1.x;
		shadowPos1_y = item.shadowPos1.y;
		shadowPos2_x = item.shadowPos2.x;
		shadowPos2_y = item.shadowPos2.y;
		shadowPos3_x = item.shadowPos3.x;
		shadowPos3_y = item.shadowPos3.y;
		shadowPos4_x = item.shadowPos4.x;
		shadowPos4_y = item.shadowPos4.y;
	}

	public RunItem ToRunItem()
	{
		RunItem item = new RunItem();
		item.time = time;
		item.position = new Vector3(posX, posY, 0f);
		// Built from the z angle alone, and z positions come back as 0, so tilt and depth from the
		// source are lost.
		item.rotation = Quaternion.Euler(0f, 0f, rotZ);
		item.wheel0_position = new Vector3(wheel0_posX, wheel0_posY, 0f);
		item.wheel0_rotation = Quaternion.Euler(0f, 0f, wheel0_rotZ);
		item.wheel1_position = new Vector3(wheel1_posX, wheel1_posY, 0f);
		item.wheel1_rotation = Quaternion.Euler(0f, 0f, wheel1_rotZ);
		item.shadowPos0 = new Vector3(shadowPos0_x, shadowPos0_y, 0f);
		item.shadowPos1 = new Vector3(shadowPos1_x, shadowPos1_y, 0f);
		item.shadowPos2 = new Vector3(shadowPos2_x, shadowPos2_y, 0f);
		item.shadowPos3 = new Vector3(shadowPos3_x, shadowPos3_y, 0f);
		item.shadowPos4 = new Vector3(shadowPos4_x, shadowPos4_y, 0f);
		return item;
	}

	public RunItem_Crunched Clone()
	{
		return this;
	}

	public void SetHighValues()
	{
		Combine(this, (mine, other) => float.MaxValue);
	}

	public void SetLowValues()
	{
		// float.MinValue is the most negative float, not the smallest positive one, so any
		// CompareHigherThan raises it.
		Combine(this, (mine, other) => float.MinValue);
	}

	// Keeps the per-field minimum of this and other.
	public void CompareLowerThan(RunItem_Crunched other)
	{
		Combine(other, (mine, theirs) => Mathf.Min(mine, theirs));
	}

	// Keeps the per-field maximum of this and other.
	public void CompareHigherThan(RunItem_Crunched other)
	{
		Combine(other, (mine, theirs) => Mathf.Max(mine, theirs));
	}

	public string GetStringInfo()
	{
		string str = string.Empty;
		// Reflection does not promise declaration order, so the lines can come in another order
		// than the fields are listed.
		foreach(FieldInfo field in typeof(RunItem_Crunched).GetFields())
		{
			str += field.Name + ": " + field.GetValue(this) + "\n";
		}
		return str;
	}

	// Sets every field to op(this field, the same field of other).
	private void Combine(RunItem_Crunched other, System.Func<float, float, float> op)
	{
		// Boxing gives SetValue one object to change; passing the struct itself would box a fresh
		// copy on each call. The boxed copy is written back to this at the end.
		object boxed = this;
		foreach(FieldInfo field in typeof(RunItem_Crunched).GetFields())
		{
			// Unboxing to float throws if a field of another type is ever added.
			field.SetValue(boxed, op((float)field.GetValue(boxed), (float)field.GetValue(other)));
		}
		this = (RunItem_Crunched)boxed;
	}
}
