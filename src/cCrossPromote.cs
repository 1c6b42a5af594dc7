/*
 * Loads a remote newline-separated list of JSON game entries, keeps those for the current store
 * that are not this game, and picks one at random to show. Its landscape or portrait image is
 * loaded from a PNG cache in the persistent data path when the file is under three days old, and
 * otherwise is downloaded and cached again. f_Close picks a new random entry and starts loading
 * it. f_Callback stores each loaded texture and makes the pending entry current once its image
 * arrives, so m_CurrentIndex and m_NextIndex are shared between closing and loading.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.IO;
using UnityEngine;

public class cCrossPromote : MonoBehaviour {
	private static cCrossPromote instance = null;
	/// <summary>
	/// Reuses a cCrossPromote found in the scene, or creates a new GameObject carrying one, then
	/// caches it in instance.
	/// </summary>
	public static cCrossPromote Instance {
		get {
			if (instance == null) {
				instance = (cCrossPromote) FindObjectOfType (typeof(cCrossPromote));
			}
			
			if (instance == null) {
				instance = new GameObject ("cCrossPromote").AddComponent<cCrossPromote> ();
			}
			
			return instance;
		}
	}

	public string m_GameName = "Rune Mania";
	public Texture2D m_CloseButton;
	public IMAGE_TYPE m_ImageType;
	public GUIStyle m_GuiStyle;
	private List<CROSS_PROMOTE_INFO> m_List = new List<CROSS_PROMOTE_INFO> ();
	private OS_TYPE m_OSType = OS_TYPE.android;
	private int m_CurrentIndex;
	private int m_NextIndex;
	private bool m_IsShowing;

	private void Start ()
	{
		// Because this is set to android here, only entries whose store is "android" pass the
		// filter in f_ParsingData.
		m_OSType = OS_TYPE.android;

		StartCoroutine (f_Private_Link ("https://files.example/cross_promote/cross_promote.txt"));
	}

	public bool _showingAds {
		get{ return m_IsShowing;}
	}

	public bool _hasAds {
		// True once at least one entry has passed the filter in f_ParsingData.
		get{ if (m_List.Count == 0)return false;return true;}
	}

	public void f_Close ()
	{
		m_IsShowing = false;

		// The integer Random.Range excludes its upper bound, so the index is in [0, Count). For
		// example, with Count 3 and current 1, drawing 1 changes nothing and the same entry stays
		// current.
		m_NextIndex = UnityEngine.Random.Range (0, m_List.Count);
		if (m_NextIndex != m_CurrentIndex) {
			CROSS_PROMOTE_INFO cpi = m_List [m_NextIndex];
			// Dropping the in-memory texture makes f_Download go through the file cache or a new
			// download instead of calling back at once.
			cpi.m_Texture2D = null;
			m_List [m_NextIndex] = cpi;
			f_Download (m_NextIndex);
		}
	}

	public CROSS_PROMOTE_INFO f_Public_GetCurrentCrossPromoteInfo()
	{
		// The list must not be empty, because indexing an empty list throws; check _hasAds first.
		return m_List [m_CurrentIndex];
	}

	void f_OpenLink ()
	{
		Application.OpenURL (m_List [m_CurrentIndex].m_Link);
		f_Close ();
	}


	IEnumerator f_Private_Link (string url)
	{
		WWW www = new WWW (url);
		
		yield return www;
		// On a request error the failure is only logged, so the list stays empty and _hasAds stays
		// false.
		if (www.error == null) {
			f_ParsingData (www.text);
			if (m_List.Count > 0) {
				m_CurrentIndex = UnityEngine.Random.Range (0, m_List.Count);
				f_Download (m_CurrentIndex);
				if (cMain.Instance.f_GetGameState () == GAME_STATE.WORLDMAP) {
					GS_WorldMap.Instance.f_Public_HasMoreGame ();
				}
			}
		} else {
			Debug.Log ("www.error = " + www.error);
		}
	}

	void f_ParsingData (string text)
	{
		if (text == null || text.Length == 0)
			return;
	
		char[] ch = new char[]{'\n'};
	
		string[] str = text.Split (ch);
	
		for (int k = 0; k < str.Length; k++) {
			if (str [k].Length == 0)
				continue;
		
			var o = JSON.Parse (str [k]);
			// The key comes from the line's position, counting skipped empty lines, so the third
			// line must hold an object keyed "ID3".
			string id = "ID" + (k + 1);
		
			CROSS_PROMOTE_INFO cpi;
			cpi = new CROSS_PROMOTE_INFO ();
			cpi.m_GameName = (string)o [id] ["N"];
			cpi.m_Store = (string)o [id] ["S"];
			cpi.m_LandScape = (string)o [id] ["LS"];
			cpi.m_Portrait = (string)o [id] ["PT"];
			cpi.m_Link = (string)o [id] ["L"];
			cpi.m_Texture2D = null;
		
			bool isAdd = true;
		
			// The empty branches keep the entry; any store that does not match m_OSType is
			// dropped.
			if (m_OSType == OS_TYPE.ios && cpi.m_Store == "ios") {
			
			} else if (m_OSType == OS_TYPE.android && cpi.m_Store == "android") {
			
			} else if (m_OSType == OS_TYPE.wp && cpi.m_Store == "wp") {
			
			} else {
				isAdd = false;
			}
		
			if (m_GameName == cpi.m_GameName) {
				isAdd = false;
			}

			if (isAdd) {
				m_List.Add (cpi);
			}
		}
	}

	void f_Download (int index)
	{
		// A texture already in memory is handed to f_Callback at once, with no file or network
		// access.
		if (m_List [index].m_Texture2D != null) {
			f_Callback (index, m_List [index].m_Texture2D);
		} else {
			if (m_ImageType == IMAGE_TYPE.LandScape) {
				StartCoroutine (f_DownloadImage (m_List [index].m_LandScape, index));
			} else {
				StartCoroutine (f_DownloadImage (m_List [index].m_Portrait, index));
			}
		}
	}

	void f_Callback (int index, Texture2D texture)
	{
		CROSS_PROMOTE_INFO cpi = m_List [index];
		cpi.m_Texture2D = texture;
		m_List [index] = cpi;
	
		// Loads for other indices only store the texture; a load for m_NextIndex also makes it the
		// displayed entry.
		if (index == m_NextIndex) {
			m_CurrentIndex = m_NextIndex;
		}

	}

	string f_ExtractFileName (string link)
	{
		string file_name = string.Empty;
		// With no slash, LastIndexOf gives -1 and Substring(0) returns the whole link; "x/y/a.png"
		// gives "a.png", so links ending in the same file name share one cache file.
		int k = link.LastIndexOf ("/");
		file_name = link.Substring (k + 1);
	
		return file_name;
	}

	IEnumerator f_DownloadImage (string link, int index)
	{
		if (link == string.Empty)
			yield break;

		string file_name = f_ExtractFileName (link);
		string cachedPath = Application.persistentDataPath + "/" + file_name;

		Debug.Log ("cachedPath = " + cachedPath);

		Texture2D texture = null;
		bool success = false;

		if (File.Exists (cachedPath)) {
			// The age is measured from the creation time that f_SaveTextureToFile resets on each
			// write; files more than three days old are downloaded again.
			TimeSpan diff = DateTime.Now - File.GetCreationTime( cachedPath );
			if( diff.TotalDays > 3 )
			{
				success = false;
			}
			else
			{
				string filePath = "file://" + cachedPath;
				WWW www = new WWW (filePath);
				yield return www;

				if (www.error == null) {
					texture = www.texture;
				}

				if (texture == null) {
					success = false;
				} else {
					success = true;
				}
			}
		} else {
			success = false;
		}

		// A cached image must be larger than 20 on both sides, but a downloaded one only needs to
		// be at least 20, so a 20x20 cached file is downloaded again and then accepted.
		if (texture != null && success && texture.width > 20 && texture.height > 20) {
			f_Callback (index, texture);
		} else {
			Debug.Log ("download image from = " + link);
			string url = link;
			WWW www = new WWW (url);
			yield return www;
			texture = www.texture;
		
			if (texture != null) {
				// The texture is cached even when it is too small to be passed to f_Callback.
				f_SaveTextureToFile (cachedPath, texture);

				if (texture.width >= 20 && texture.height >= 20) {
					f_Callback (index, texture);
				}
			}
		}
	}

	void f_SaveTextureToFile (string path, Texture texture)
	{
		Debug.Log ("path = " + path);
		Texture2D texture2D = texture as Texture2D;
		
		byte[] bytes = texture2D.EncodeToPNG ();

		if (File.Exists (path)) {
			File.Delete (path);
		}
		File.WriteAllBytes (path, bytes);
		// Setting the creation time to now restarts the three-day cache window for this file.
		File.SetCreationTime (path, DateTime.Now);
	}

}
