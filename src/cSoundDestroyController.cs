/*
 * When this object is destroyed during play, asks the sound controller to destroy the object
 * registered under m_SoundName, but skips this while the application is quitting.
 */
using UnityEngine;

public class cSoundDestroyController : MonoBehaviour
{
	public string	m_SoundName = string.Empty;

	private bool	m_IsExit = false;
	void OnApplicationQuit()
	{
		m_IsExit = true;
	}
	void OnDestroy()
	{
		if(m_IsExit)
		{
			return;
		}

		if(!Application.isPlaying)
		{
			return;
		}

		cSoundController.Instance.f_DestroyGameObject(m_SoundName);
	}

}
