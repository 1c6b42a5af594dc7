/*
 * Slides a dialog vertically from a start height, scaled by the global scale, back to its original
 * local position at the configured drop speed. Start turns the scroll camera on, and f_Close turns
 * it off again.
 */
using UnityEngine;

public class cDialogAppearEffect : MonoBehaviour
{
	public float 	m_FromY;

	private Vector3	m_OriginalPosition;
	private Vector3 m_CurrentPosition;
	private float	m_StartTime;
	private float	m_Speed;

	private bool	m_IsMoving = true;
	/// <summary>
	/// Starts as -1, which moves the dialog down. Start flips it to 1 when the start height is at
	/// or below the target.
	/// </summary>
	private float	m_Direction = -1;

	public bool _IsMoving
	{
		get{ return m_IsMoving;}
	}

	// Use this for initialization
	void Start ()
	{
		cMain.Instance.f_SetScrollCamera (true);

		m_FromY *= cGlobalSettings.Instance._Scale;

		m_OriginalPosition = transform.localPosition;
		m_CurrentPosition = m_OriginalPosition;
		m_CurrentPosition.y = m_FromY;
		m_StartTime = Time.time;
		m_Speed = cGlobalSettings.Instance.m_DialogDropSpeed;
		transform.position = m_CurrentPosition;
		
		if(m_CurrentPosition.y <= m_OriginalPosition.y)
		{
			m_Direction = 1;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(m_IsMoving)
		{
			float currentTime = Time.time;
			// m_StartTime is reset at the end of every moving frame, so this is the frame's
			// elapsed time; for example, speed 10 over 0.02 s moves 0.2 units.
			float changeTime = currentTime - m_StartTime;
			float speed = m_Speed * changeTime;

			m_CurrentPosition.y += m_Direction * speed ;

			if( (m_Direction < 0 && m_CurrentPosition.y <= m_OriginalPosition.y) ||
				(m_Direction > 0 && m_CurrentPosition.y >= m_OriginalPosition.y) )
			{
				m_CurrentPosition.y = m_OriginalPosition.y;
				m_IsMoving = false;
			}

			transform.localPosition = m_CurrentPosition;

			m_StartTime = currentTime;
		}
	}


	public void f_Close()
	{
		cMain.Instance.f_SetScrollCamera (false);
	}

}
