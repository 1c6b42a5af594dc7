using UnityEngine;

public class cSpriteBarTexture : MonoBehaviour
{
	public	Texture2D	m_texture;

	// Use this for initialization
	void Start ()
	{

		// Replaces the main texture on this renderer's own material instance, not the shared asset.
		renderer.material.mainTexture = m_texture;
	}
}
