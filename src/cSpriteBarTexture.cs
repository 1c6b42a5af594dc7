using UnityEngine;

public class cSpriteBarTexture : MonoBehaviour
{
	public	Texture2D	m_texture;

	// Use this for initialization
	void Start ()
	{

		// Replaces texture slot 0 on this renderer's own material instance, not the shared asset.
		renderer.material.SetTexture(0,m_texture);
	}
}
