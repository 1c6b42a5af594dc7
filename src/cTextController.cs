/*
 * Shows localized text on a TextMesh and can surround it with eight black copies as an outline.
 * Start and f_ReloadText look up the string by m_TextID, or by the object name when that is empty.
 * f_SetValue formats a value into the string instead. Every path that changes text goes through
 * f_SetText, which skips unchanged text and rebuilds the outline copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class cTextController : MonoBehaviour
{
	public string 	m_TextID = string.Empty;
	public int		m_SortingOrder = 0;
	public string 	m_SortingLayerName = "GUI";
	public Material	m_Material;
	public bool		m_IsOutLine = false;

	private List<GameObject>	m_OutlineList = new List<GameObject>();
	private float				m_OutlineThick = 1.0f;
	private string 				m_OldText = string.Empty;
	/// <summary>
	/// Set by f_SetValue; if that runs before Start, Start skips its plain lookup so the formatted
	/// text is not replaced.
	/// </summary>
	private bool 				m_AlreadyChange = false;

	void Start()
	{
		renderer.sortingLayerName = m_SortingLayerName ;

		if(m_TextID == null || m_TextID.Length == 0)
		{
			m_TextID = gameObject.name;
		}

		if(!m_AlreadyChange)
		{
			string toString = cLanguageController.Instance.f_GetString (m_TextID, cDataManager.Instance._language );
			bool isSet = false;

			if(toString != null && toString.Length > 0)
			{
				isSet = true;
				f_SetText(toString);
			}

			// With no string found, the existing mesh text is kept, but the outline and sorting
			// order are still applied.
			if(!isSet)
			{
				f_CreateOutLine();
			}

		}
	}

	public void f_ReloadText()
	{
		string toString = cLanguageController.Instance.f_GetString (m_TextID, cDataManager.Instance._language );
		bool isSet = false;
		
		if(toString != null && toString.Length > 0)
		{
			isSet = true;
			f_SetText(toString);
		}
		
		if(!isSet)
		{
			f_CreateOutLine();
		}

	}
	public void f_SetText(string text)
	{
		// Because m_OldText starts empty, passing an empty string on first use changes nothing and
		// builds no outline.
		if(m_OldText == text)
		{
			return;
		}

		m_OldText = text;

		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.text = text;

		f_CreateOutLine();
	}

	public void f_SetValue(string value)
	{
		if(m_TextID == null || m_TextID.Length == 0)
		{
			m_TextID = gameObject.name;
		}

		string toString = cLanguageController.Instance.f_GetStringWithValue (m_TextID, value, cDataManager.Instance._language );
		if(toString != null && toString.Length > 0)
		{
			f_SetText (toString);
			m_AlreadyChange = true;
		}
	}

	public void f_SetColor(Color color)
	{
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.color = color;
	}
	
	public string f_GetText()
	{
		// Lazily caches the mesh's current text when nothing has been set through f_SetText.
		if(m_OldText == string.Empty)
		{
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			m_OldText = textMesh.text;
		}

		return m_OldText;
	}

	private void f_CreateOutLine()
	{
		// Old copies are removed before rebuilding so that repeated text changes don't stack
		// outlines. Destroy takes effect at the end of the frame.
		if(m_OutlineList.Count > 0)
		{
			for(int i = 0; i < m_OutlineList.Count; i++)
			{
				Destroy(m_OutlineList[i]);
			}
		}
		
		m_OutlineList.Clear ();
		
		TextMesh mainTextMesh = GetComponent<TextMesh>();
		
		
		MeshRenderer mainTextMeshRenderer = GetComponent<MeshRenderer>();
		

		if(!m_IsOutLine)
		{
			renderer.sortingOrder = m_SortingOrder;

		}
		else
		{
			// The main text sits one sorting order above the black copies, so they show only
			// around its edges.
			renderer.sortingOrder = m_SortingOrder + 1;
			
			mainTextMeshRenderer.material = m_Material;
				
			for(int i = 0; i < 8; i++)
			{
				GameObject createTextObj = new GameObject(gameObject.name + "_outline" + i, typeof(TextMesh));
				
				createTextObj.transform.parent = transform;
				createTextObj.transform.localScale = new Vector3(1, 1, 1);
				createTextObj.transform.position = new Vector3(0, 0, 0);
				
				MeshRenderer outlineMeshRenderer = createTextObj.GetComponent<MeshRenderer>();
				
				outlineMeshRenderer.renderer.sortingOrder = m_SortingOrder;
				outlineMeshRenderer.material = m_Material;
				outlineMeshRenderer.castShadows = false;
				outlineMeshRenderer.receiveShadows = false;
				outlineMeshRenderer.renderer.sortingLayerName = m_SortingLayerName;
				
				
				TextMesh outlineTextMesh = createTextObj.GetComponent<TextMesh>();
				outlineTextMesh.color = new Color(0, 0, 0);
				outlineTextMesh.text = mainTextMesh.text;
				outlineTextMesh.alignment = mainTextMesh.alignment;
				outlineTextMesh.anchor = mainTextMesh.anchor;
				outlineTextMesh.characterSize = mainTextMesh.characterSize;
				outlineTextMesh.font = mainTextMesh.font;
				outlineTextMesh.fontSize = mainTextMesh.fontSize;
				outlineTextMesh.fontStyle = mainTextMesh.fontStyle;
				outlineTextMesh.richText = mainTextMesh.richText;
				outlineTextMesh.tabSize = mainTextMesh.tabSize;
				outlineTextMesh.lineSpacing = mainTextMesh.lineSpacing;
				outlineTextMesh.offsetZ = mainTextMesh.offsetZ;
				
				// The direction is scaled by the thickness and then divided by 10; for example, i
				// = 1 gives (2,2,0) * 1.0 and a local offset of (0.2,0.2,0).
				Vector3 offset = f_GetOffset(i) * m_OutlineThick;
				offset.x /= 10;
				offset.y /= 10;
				createTextObj.transform.localPosition = offset;
				
				
				m_OutlineList.Add (createTextObj);
			}
		}
		
		// Copies the TextMesh color into the material, so the main text keeps its color under the
		// outline material.
		mainTextMeshRenderer.material.color = mainTextMesh.color;

	}
	/// <summary>
	/// Maps indices 0 to 7 clockwise around the text, starting from straight up. Larger indices
	/// wrap, and a negative index keeps its sign under % and falls through to zero.
	/// </summary>
	private Vector3 f_GetOffset(int i)
	{
		switch(i % 8)
		{
		case 0:
			return new Vector3(0, 2, 0);
		case 1:
			return new Vector3(2, 2, 0);
		case 2:
			return new Vector3(2, 0, 0);
		case 3:
			return new Vector3(2, -2, 0);
		case 4:
			return new Vector3(0, -2, 0);
		case 5:
			return new Vector3(-2, -2, 0);
		case 6:
			return new Vector3(-2, 0, 0);
		case 7:
			return new Vector3(-2, 2, 0);
		}

		return Vector3.zero;
	}


}
