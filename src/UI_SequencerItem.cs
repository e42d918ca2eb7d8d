/*
 * Holds one serializable sequencer entry: an ItemType tag plus delay, multiplier, mode and
 * animation speed settings, beside public runtime fields such as the animation, index, timer and
 * active flag.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class UI_SequencerItem {

	public enum ItemType
	{
		Item,
		Delay,
		ResetDelay,
		SetMultiplier,
		ResetMultiplier,
		SetMode,
		SetAnimSpeed,
	}

	[SerializeField]
	public ItemType itemType;

	[SerializeField]
	public GameObject gameObj;

	/// <summary>
	/// Defaults to zero, so an entry with no delay set waits none.
	/// </summary>
	[SerializeField]
	public float delay = 0.0f;
	[SerializeField]
	public float delayMultiplier;

	[SerializeField]
	public UI_SequencerMode.Mode mode;

	[SerializeField]
	public float animationSpeed;

	public GameObject wrapperGO;
	public GameObject innerGO;
	public Animation animation;
	public int animationIndex = 0;
	public float timer = 0;

	public bool active;

	public float animationSpeedToPlayAt;
}
