/*
 * Manages asset bundles kept under the app's persistent data path. It checks whether the main
 * bundle is on disk and loads bundles through WWW's cache. From the main bundle it reads a link
 * list and a sprite file list, then queues downloads for listed bundles that are missing locally.
 * Each public request stores one callback and a command; f_CallBack fires that callback once and
 * clears it, and a second request made while one is pending gets an error message instead. Queued
 * downloads run with at most m_MaximumNumberOfDownload at a time, and each finished one frees a
 * slot for the next waiting entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;
using System.IO;

/// <summary>
/// Overall download status, exposed to callers through assetBundleState.
/// </summary>
public enum ASSET_BUNDLE_STATES
{
	NOT_DOWNLOAD_YET,
	DOWNLOADING,
	ALREADY_DOWNLOADED,
};

/// <summary>
/// Tells a callback which request it answers; f_CallBack passes the value stored in
/// m_CallBack_Command.
/// </summary>
public enum ASSET_BUNDLE_CALLBACK_COMMAND
{
	NONE,
	CHECK_RETINA_RESOURCE_DOWNLOADED_OR_NOT_DONE,
	CHECK_RETINA_RESOURCE_AND_DOWNLOAD,
	LOAD_RETINA_SPRITE_INFO,
};

public class cAssetBundleController : MonoBehaviour 
{
	// struct
	struct ASSET_INFO
	{
		// variable
		public string m_Link;
		public string m_Name;
		
		// function
		public ASSET_INFO(string url)
		{
			m_Name = string.Empty;
			
			if(url == string.Empty || url == null)
			{
				m_Link = string.Empty;
				return;
			}
			
			m_Link = url;
			int index = m_Link.LastIndexOf('/');
			m_Name = m_Link.Substring(index + 1);
		}
	}
	
	/// <summary>
	/// State of one queue entry: NONE waits for a free slot, DOWNLOADING holds a slot, DONE has
	/// released it.
	/// </summary>
	enum DOWNLOAD_ASSET_STATE
	{
		NONE,
		DOWNLOADING,
		DONE,
	};
	
	struct DOWNLOAD_ASSET_INFO
	{
		// variable
		public string m_Link;
		public DOWNLOAD_ASSET_STATE m_State;
		
		// function
		public DOWNLOAD_ASSET_INFO(string url, DOWNLOAD_ASSET_STATE state)
		{
			if(url == string.Empty || url == null)
			{
				m_Link = string.Empty;
			}
			else
			{
				m_Link = url;
			}
			
			m_State = state;
		}
	}
	
	// variable
	private string m_AssetBundleName_Main = "iphone_main.unity3d";
	private string m_AssetBundleUrl_Main = "https://assets.example/bundles/iphone_main.unity3d";
	private string m_AssetBundleName_Sprite = "iphone_defines.unity3d";
	private string m_AssetBundleUrl_Sprite = "https://assets.example/bundles/iphone_defines.unity3d";
	/// <summary>
	/// Names read from the main bundle's "spritefiles" text, later handed to cResourceController
	/// with the sprite bundle.
	/// </summary>
	private List<string> m_SpriteList = new List<string>();
	ASSET_BUNDLE_STATES m_AssetBundleState;
	/// <summary>
	/// The pending callback for the current request; at most one is held, and f_CallBack clears it.
	/// </summary>
	CallBackFunc_AssetBundleCommand m_CallBackFunc_AssetBundleCommand;
	ASSET_BUNDLE_CALLBACK_COMMAND m_CallBack_Command;
	/// <summary>
	/// Entries parsed from the main bundle's "links" text; names are compared against files on disk
	/// to find missing bundles.
	/// </summary>
	private List<ASSET_INFO> m_AssetInfoList = new List<ASSET_INFO>();
	/// <summary>
	/// Set to the number of parsed links on each parse; it is the denominator of
	/// f_GetPercentDownloading.
	/// </summary>
	int m_TotalAssetBundles = 100;
	List<DOWNLOAD_ASSET_INFO> m_DownloadAssetInfoList = new List<DOWNLOAD_ASSET_INFO>();
	/// <summary>
	/// Count of queue entries in DOWNLOADING, capped by m_MaximumNumberOfDownload.
	/// </summary>
	int m_CurrentNumberOfDownload;
	int m_MaximumNumberOfDownload = 3;
	/// <summary>
	/// Number of listed bundles still to download; main and sprite bundle downloads are not counted
	/// in it.
	/// </summary>
	int m_TotalAssetBundlesNeedToDownload = 100000;
	
	private static cAssetBundleController instance = null;
	public static cAssetBundleController Instance
	{
		// Reuses the cached instance, else one found in the scene, else a new GameObject carrying
		// the component.
		get{
			if(instance == null)
			{
				instance = (cAssetBundleController)FindObjectOfType(typeof(cAssetBundleController));
			}
			
			if(instance == null)
			{
				GameObject obj = new GameObject("AssetBundleController");
				instance = obj.AddComponent<cAssetBundleController>();
			}
			return instance;
		}
	}

	public ASSET_BUNDLE_STATES assetBundleState
	{
		get{return m_AssetBundleState;}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}

	
	// function
	public void f_CheckRetinaResourceAlreadyDownloaded(CallBackFunc_AssetBundleCommand callbackFunc)
	{
		// Only a 2048x1536 screen in either orientation goes on; any other size is reported as
		// already downloaded with an empty error, and the stored callback is left alone.
		if(Screen.width != 2048 || Screen.height != 1536) 
		{
			if(Screen.width != 1536 || Screen.height != 2048) 
			{
				m_AssetBundleState = ASSET_BUNDLE_STATES.ALREADY_DOWNLOADED;
				callbackFunc(ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_DOWNLOADED_OR_NOT_DONE, string.Empty);
				return;
			}
		}
		
		// While another request is pending, the new callback gets an error text and the pending
		// one stays stored.
		if(m_CallBackFunc_AssetBundleCommand != null)
		{
			callbackFunc(ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_DOWNLOADED_OR_NOT_DONE, "Error! f_CheckRetinaResourceAlreadyDownloaded. Dang co 1 callbackFunction!");
			return;		
		}
	
		m_CallBackFunc_AssetBundleCommand = callbackFunc;
		m_CallBack_Command = ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_DOWNLOADED_OR_NOT_DONE;
		
		// With no main bundle on disk, the state becomes NOT_DOWNLOAD_YET and the callback fires
		// with an empty error. Otherwise the cache load finishes in
		// f_DownloadAssetBundleFromCacheDone, which sets the state and fires the callback.
		bool exist = f_CheckAssetBundleIsExistOrNot(m_AssetBundleName_Main);
		if(!exist)
		{
			cLog.Instance.f_Debug("Khong ton tai m_AssetBundleName_Main");
			m_AssetBundleState = ASSET_BUNDLE_STATES.NOT_DOWNLOAD_YET;
			Debug.Log("aaaaaa");
			f_CallBack(string.Empty);

			return;
		}
		
		StartCoroutine(f_LoadAssetBundleFromCache(m_AssetBundleName_Main, string.Empty));
	}
	
	public void f_CheckRetinaResourceAndDownload(CallBackFunc_AssetBundleCommand callbackFunc)
	{
		if(Screen.width != 2048 || Screen.height != 1536) 
		{
			if(Screen.width != 1536 || Screen.height != 2048) 
			{
				m_AssetBundleState = ASSET_BUNDLE_STATES.ALREADY_DOWNLOADED;
				callbackFunc(ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_AND_DOWNLOAD, string.Empty);

				return;
			}
		}
		Debug.Log("44444");	
		if(m_CallBackFunc_AssetBundleCommand != null)
		{
			callbackFunc(ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_AND_DOWNLOAD, "Error! f_CheckRetinaResourceAlreadyDownloaded. Dang co 1 callbackFunction!");
			return;		
		}
		
		Debug.Log("555555");
		m_CallBackFunc_AssetBundleCommand = callbackFunc;
		m_CallBack_Command = ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_AND_DOWNLOAD;
		
		Debug.Log("66666");
		// Three cases: no main bundle queues main and sprite downloads; a main bundle with no
		// parsed links loads it first; parsed links go straight to queueing missing bundles.
		bool exist = f_CheckAssetBundleIsExistOrNot(m_AssetBundleName_Main);
		if(!exist)
		{
			Debug.Log("77777");
			m_AssetBundleState = ASSET_BUNDLE_STATES.NOT_DOWNLOAD_YET;	
			// Main is queued before sprite, so on an empty queue it sits at index 0, where
			// f_GetPercentDownloading looks for it.
			f_DownloadAssetControl(m_AssetBundleUrl_Main);
			f_DownloadAssetControl(m_AssetBundleUrl_Sprite);
		}
		else if(m_AssetInfoList.Count == 0)
		{
			// The link list is not parsed yet, so the main pack is loaded from the cache first.
			StartCoroutine(f_LoadAssetBundleFromCache(m_AssetBundleName_Main, string.Empty));
		}
		else
		{
			Debug.Log("88888");
			f_CheckingAndDownloadMissingAssetBundles();
		}
	}
	
	
	public float f_GetPercentDownloading()
	{
		// An empty queue reports complete.
		if(m_DownloadAssetInfoList.Count == 0)
		{
			return 1.0f;
		}
		
		// While the main bundle is first in the queue and not DONE, progress stays at zero.
		if(m_DownloadAssetInfoList[0].m_Link == m_AssetBundleUrl_Main)
		{
			if(m_DownloadAssetInfoList[0].m_State != DOWNLOAD_ASSET_STATE.DONE)
			{
				return 0.0f;
			}
		}
		
		// Example: 40 listed bundles with 10 still missing gives (40 - 10) / 40 = 0.75.
		return ((float)(m_TotalAssetBundles - m_TotalAssetBundlesNeedToDownload) / (float)m_TotalAssetBundles);
	}
	
	public void f_LoadRetinaSpriteInfoFromCache(CallBackFunc_AssetBundleCommand callbackFunc)
	{
		if(m_CallBackFunc_AssetBundleCommand != null)
		{
			callbackFunc(ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_DOWNLOADED_OR_NOT_DONE, "Error! f_LoadRetinaSpriteInfoFromCache. Dang co 1 callbackFunction!");
			return;		
		}
	
		m_CallBackFunc_AssetBundleCommand = callbackFunc;
		m_CallBack_Command = ASSET_BUNDLE_CALLBACK_COMMAND.LOAD_RETINA_SPRITE_INFO;

		StartCoroutine(f_LoadAssetBundleFromCache(m_AssetBundleName_Sprite, string.Empty));
	}
	
	public void f_GetMultiAssetBundlesForResource(List<string> list)
	{
		for(int i = 0; i < list.Count; i ++)
		{
			// Each name becomes "iphone_<name>.unity3d". The "return_for_resource" instruction
			// routes each loaded bundle to cResourceController. Every load runs as its own
			// coroutine.
			StartCoroutine(f_LoadAssetBundleFromCache("iphone_" + list[i] + ".unity3d", "return_for_resource"));
		}
	}


	// function private
	void f_CheckingAndDownloadMissingAssetBundles()
	{
		List<ASSET_INFO> list = f_CheckMissingAssetBundles();
		// Resets the remaining count to the number missing right now. Zero missing marks
		// everything downloaded and queues nothing.
		m_TotalAssetBundlesNeedToDownload = list.Count;
		cLog.Instance.f_Debug("f_CheckingAndDownloadMissingAssetBundles + " + m_TotalAssetBundlesNeedToDownload);
		if(list.Count == 0)
		{
			cLog.Instance.f_Debug("f_CheckingAndDownloadMissingAssetBundles 1111");
			m_AssetBundleState = ASSET_BUNDLE_STATES.ALREADY_DOWNLOADED;
		}
		else
		{
			cLog.Instance.f_Debug("f_CheckingAndDownloadMissingAssetBundles 2222");
			
			for(int i = 0; i < list.Count; i ++)
			{
				f_DownloadAssetControl(list[i].m_Link);
			}
		}
	}
	
	List<ASSET_INFO> f_CheckMissingAssetBundles()
	{
		List<ASSET_INFO> list = new List<ASSET_INFO>();
		
		// A listed bundle counts as missing when no file with its name exists in the persistent
		// data path.
		for(int i = 0; i < m_AssetInfoList.Count; i ++)
		{
			if(!f_CheckAssetBundleIsExistOrNot(m_AssetInfoList[i].m_Name))
			{
				list.Add(m_AssetInfoList[i]);
			}
		}
		
		return list;
	}
	
	bool f_CheckAssetBundleIsExistOrNot(string assetBundleName)
	{
		string full_path = Application.persistentDataPath + "/" + assetBundleName;

		if(File.Exists(full_path))
		{
			return true;
		}
		
		cLog.Instance.f_Debug("Asset Bundle \"" + assetBundleName + "\" not exist");
		return false;
	}
	
	void f_DownloadAssetControl(string url)
	{
		bool exist = false;
		// A url already in the queue, in any state, is ignored, so repeated checks never queue it
		// twice.
		for(int i = 0; i < m_DownloadAssetInfoList.Count; i ++)
		{
			if(m_DownloadAssetInfoList[i].m_Link == url)
			{
				exist = true;
				break;
			}
		}
		
		if(exist)
		{
			return;
		}
		
		m_DownloadAssetInfoList.Add(new DOWNLOAD_ASSET_INFO(url, DOWNLOAD_ASSET_STATE.NONE));

		if(url == m_AssetBundleUrl_Main)
		{
			cLog.Instance.f_Debug("f_DownloadAssetControl   = " + m_DownloadAssetInfoList.Count);
		}
		
		f_CheckQuoteForDownloading();
	}
	
	void f_CheckQuoteForDownloading()
	{ 
		// With every slot in use it returns here, which also skips the completion check below.
		if(m_CurrentNumberOfDownload >= m_MaximumNumberOfDownload)
		{
			return;
		}

		// Starts at most one waiting entry per call; the other NONE entries start as finished
		// downloads call back in here.
		for(int i = 0; i < m_DownloadAssetInfoList.Count; i ++)
		{
			if(m_DownloadAssetInfoList[i].m_State == DOWNLOAD_ASSET_STATE.NONE)
			{
				m_CurrentNumberOfDownload ++;
				// DOWNLOAD_ASSET_INFO is a struct, so the list element is copied, changed and
				// written back; setting the field through the indexer would not compile.
				DOWNLOAD_ASSET_INFO info = m_DownloadAssetInfoList[i];
				info.m_State = DOWNLOAD_ASSET_STATE.DOWNLOADING;
				m_DownloadAssetInfoList[i] = info;
				StartCoroutine(f_DownloadAssetBundleFromCloud(m_DownloadAssetInfoList[i].m_Link));

				break;
			}
		}

		// Once no listed bundle remains missing, the state becomes ALREADY_DOWNLOADED and the
		// "test" scene is loaded, on every call that reaches this point.
		if(m_TotalAssetBundlesNeedToDownload <= 0)
		{
			cLog.Instance.f_Debug("========================================================================================");
			m_AssetBundleState = ASSET_BUNDLE_STATES.ALREADY_DOWNLOADED;
			Application.LoadLevel("test");
		}
	}
	
	void f_OneDownloadAssetBundleFromCloudDone(string url)
	{
		for(int i = 0; i < m_DownloadAssetInfoList.Count; i ++)
		{
			// Frees the slot and decreases the remaining count, except for the main and sprite
			// bundles. It marks the entry DONE, then tries to start the next waiting one.
			if(m_DownloadAssetInfoList[i].m_Link == url)
			{
				m_CurrentNumberOfDownload --;
				if(url != m_AssetBundleUrl_Main && url != m_AssetBundleUrl_Sprite)
				{
					m_TotalAssetBundlesNeedToDownload --;
				}
				
				DOWNLOAD_ASSET_INFO info = m_DownloadAssetInfoList[i];
				info.m_State = DOWNLOAD_ASSET_STATE.DONE;
				m_DownloadAssetInfoList[i] = info;
				break;
			}
		}
		
		f_CheckQuoteForDownloading();
	}
	
	
	IEnumerator f_LoadAssetBundleFromCache(string assetBundleName, string instruction)
	{
		string path = "file:///" + Application.persistentDataPath + "/" + assetBundleName;
		
		WWW www = WWW.LoadFromCacheOrDownload(path, 0);
		
		yield return www;
		
		// On a load error the result is logged, and a pending main or sprite request gets the error.
		if(www.error == null)
		{
			cLog.Instance.f_Debug("Load asset bundle o " + path);
			f_DownloadAssetBundleFromCacheDone(assetBundleName, www.assetBundle, instruction);
		}
		else
		{
			cLog.Instance.f_Debug("Khong load duoc asset bundle o " + path + " error = " + www.error);
			if(assetBundleName == m_AssetBundleName_Main || assetBundleName == m_AssetBundleName_Sprite)
			{
				f_CallBack(www.error);
			}
		}
	}
	
	IEnumerator f_DownloadAssetBundleFromCloud(string url)
	{
		yield return 0;
	}
	
	
	void f_DownloadAssetBundleFromCacheDone(string assetBundleName, AssetBundle assetBundle, string instruction)
	{
		// For the main bundle: parse the lists, queue missing bundles if the pending request asked
		// for downloads, then set the state from what is still missing. Unload(true) then frees
		// the bundle and its loaded objects, and the callback fires last.
		if(assetBundleName == m_AssetBundleName_Main)
		{
			f_ParsingAssetBundle_Main(assetBundle);
			if(m_CallBack_Command == ASSET_BUNDLE_CALLBACK_COMMAND.CHECK_RETINA_RESOURCE_AND_DOWNLOAD && m_CallBackFunc_AssetBundleCommand != null)
			{
				f_CheckingAndDownloadMissingAssetBundles();
			}

			List<ASSET_INFO> list = f_CheckMissingAssetBundles();
			if(list.Count == 0)
			{
				m_AssetBundleState = ASSET_BUNDLE_STATES.ALREADY_DOWNLOADED;
			}
			else
			{
				m_AssetBundleState = ASSET_BUNDLE_STATES.DOWNLOADING;			
			}
			
			assetBundle.Unload(true);
			f_CallBack(string.Empty);
		}
		else if(assetBundleName == m_AssetBundleName_Sprite)
		{
			// Sprite names parsed from the main bundle are handed over together with the sprite
			// bundle before it is unloaded.
			cResourceController.Instance.f_ParsingSprite(m_SpriteList, assetBundle);
			assetBundle.Unload(true);
			f_CallBack(string.Empty);
			return;
		}
		else if(instruction != string.Empty)
		{
			// Only "return_for_resource" is handled; that bundle is passed on without unloading,
			// so cResourceController takes it over.
			switch(instruction)
			{
			    case "return_for_resource":
				cResourceController.Instance.f_LoadAssetBundleReturn(assetBundleName, assetBundle);
				break;
			}
		}		
	}
	
	void f_DownloadAssetBundleFromCloudDone(string url, AssetBundle assetBundle)
	{
		// A downloaded main bundle is parsed first, so the missing-bundle check after it works on
		// the new link list.
		if(url == m_AssetBundleUrl_Main)
		{
			f_ParsingAssetBundle_Main(assetBundle);
			f_OneDownloadAssetBundleFromCloudDone(url);
			f_CheckingAndDownloadMissingAssetBundles();
	 	}
		else
		{
			f_OneDownloadAssetBundleFromCloudDone(url);
		}
	}
	
	void f_ParsingAssetBundle_Main(AssetBundle assetBundle)
	{	
		// Both lists come from TextAssets named "links" and "spritefiles" inside the main bundle.
		string str = ((TextAsset)(assetBundle.Load("links"))).text;
		string str2 = ((TextAsset)(assetBundle.Load("spritefiles"))).text;
		
		// links
		m_AssetInfoList.Clear();
		char[] difNewLine = {'\n'};
		// The links text is split on '\n' and '\r' with empty entries dropped, so a trailing
		// newline or CRLF line endings add no extra entries.
		string[] temp = str.Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < temp.Length; i ++)
		{
			m_AssetInfoList.Add(new ASSET_INFO(temp[i]));
		}
		m_TotalAssetBundles = m_AssetInfoList.Count;
		cLog.Instance.f_Debug("m_TotalAssetBundles = " + m_TotalAssetBundles);
		
		// spritefiles
		m_SpriteList.Clear();
		// Unlike the links, sprite names are split on '\n' only and empty entries are kept, so a
		// trailing newline adds an empty name and CRLF text leaves '\r' on each name.
		temp = str2.Split(difNewLine);
		for(int i = 0; i < temp.Length; i ++)
		{
			m_SpriteList.Add(temp[i]);
		}
	}

	void f_CallBack(string error)
	{
		Debug.Log("bbbb");
		// With no pending callback nothing happens; otherwise the stored command goes back with
		// the error, which is empty on success.
		if(m_CallBackFunc_AssetBundleCommand != null)
		{
			Debug.Log("ccccccc  " + m_CallBack_Command);
			CallBackFunc_AssetBundleCommand callbackFunc = m_CallBackFunc_AssetBundleCommand;
			// Clearing the callback before the call lets the next request register its own.
			m_CallBackFunc_AssetBundleCommand = null;
			callbackFunc(m_CallBack_Command, error);
		}
	}
}
