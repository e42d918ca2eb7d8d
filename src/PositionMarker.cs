/*
 * Shows a race place as a sprite frame, hides itself for place -1, and keeps the marker upright 3
 * units above its parent.
 */
using UnityEngine;

public class PositionMarker : MonoBehaviour
{
	[SerializeField]
	private SpriteAnimController animController;

	private GameObject parentGO;

	private int currentPlace;

	public void SetPlace(int _place)
	{
		if(_place == -1)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
			currentPlace = _place;
			animController.SetFrameIndex(currentPlace);
		}
	}

	void Start()
	{
		parentGO = transform.parent.gameObject;
	}

	void Update()
	{
		Vector3 offset = new Vector3(0f, 3f, 0f);
		// The rotation is reset each frame so the parent's rotation never tilts the marker.
		transform.rotation = Quaternion.identity;
		transform.position = parentGO.transform.position + offset;
	}
}
