/*
 * Swaps the object's sprite to one from a set list, chosen by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAnimController : MonoBehaviour
{
	[SerializeField]
	private List<Sprite> sprites;

	private SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void SetFrameIndex(int index)
	{
		// An index outside the list throws.
		spriteRenderer.sprite = sprites[index];
	}
}
