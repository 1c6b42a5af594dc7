/*
 * Logs the Animator's "switch" integer every frame whenever an Animator is attached.
 */
using UnityEngine;

public class cDebugAnimation : MonoBehaviour
{
		private Animator m_Animator;

		private void Start ()
		{
				m_Animator = gameObject.GetComponent<Animator> ();
		}

		private void Update ()
		{
				if (m_Animator != null)
						Debug.Log (" m_Animator = " + m_Animator.GetInteger ("switch"));
		}
}
