/*
 * A component holding a replacement GameObject, and a plain pairing of an Image with its initial
 * alpha.
 */
using UnityEngine;

public class UI_SequencerReplacementInfo : MonoBehaviour {

	public GameObject replacementGO;

}

public class UI_Sequencer_ImageAlphaItem {

	public UnityEngine.UI.Image image;
	public float initialAlpha = 0f;
}
