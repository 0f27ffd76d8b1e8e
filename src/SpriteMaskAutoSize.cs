/*
 * Each frame, scales this object so the mask sprite covers the box collider's size, and moves it
 * to the collider's position.
 */
using UnityEngine;

public class SpriteMaskAutoSize : MonoBehaviour {
	[SerializeField]
	private BoxCollider2D   m_Box;
	[SerializeField]
	private SpriteMask m_Mask;
	
	void Start () {
		
	}

	void Update () {
		transform.localScale = GetScaleSpriteFit (m_Mask.sprite, m_Box.size);
		transform.position = m_Box.transform.position;
	}

	public Vector3 GetScaleSpriteFit(Sprite sprite, Vector3 size) {
		float scaleX, scaleY;
		// For example, a 2 by 1 box over a 4 by 4 sprite gives a scale of 0.5 by 0.25.
		scaleX = 1f * size.x / sprite.bounds.size.x;
		scaleY = 1f * size.y / sprite.bounds.size.y;
	
		return new Vector3 (scaleX, scaleY, 1f);
	}
}
