/*
 * Maps asset names to Resources paths read from text assets. It loads textures, animator
 * controllers, prefabs, particles, audio clips and sprites on demand and caches each one with a
 * reference count: load calls raise the count and unload calls lower it. f_Initation must run
 * first, because it fills the name-to-path tables that most loaders check and the sprite
 * definition table that sprite loading uses to find an atlas. On top of the prefab and particle
 * caches sits a pool of inactive instances that callers fill ahead of time, draw from, and top up
 * a few per call. A separate queue destroys discarded objects one per call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;

public class cResourceController : MonoBehaviour
{
	/// <summary>
	/// Inspector-assigned text assets; the texture, controller, prefab and particle ones hold
	/// "name:path" lines read by f_LoadData, while the sprite one holds semicolon-separated
	/// definitions read by f_ParsingSpriteLocal.
	/// </summary>
	public TextAsset m_TextureFilePathData;
	public TextAsset m_SpriteDefineFilePathData;
	public TextAsset m_AnimatorControllerFilePathData;
	public TextAsset m_PrefabFilePathData;
	public TextAsset m_ParticleFilePathData;

	/// <summary>
	/// Two Resources paths for one asset: m_DefaultPath is the path exactly as written in the data
	/// file, m_CurrentPath may have the particle folder swapped in; loaders try the current path
	/// first and fall back to the default.
	/// </summary>
	private struct PATH_STRUCT
	{
		public string m_DefaultPath;
		public string m_CurrentPath;

		public PATH_STRUCT(string defaultPath, string currentPath)
		{
			m_DefaultPath = defaultPath;
			m_CurrentPath = currentPath;
		}
	}

	// Texture

	private struct TEXTURE2D_STRUCT
	{
		/// <summary>
		/// Number of outstanding loads; because these structs are value types, every change reads
		/// the entry, edits the copy and writes it back into the dictionary.
		/// </summary>
		public int m_Count;
		public Texture2D m_Texture;
	}

	// AudioClip

	private struct AUDIOCLIP_STRUCT
	{
		public int m_Count;
		public AudioClip m_Clip;
	}

	// Sprite

	private struct SPRITE_STRUCT
	{
		public int m_Count;
		public Sprite m_Sprite;
	}

	private struct ANIMATOR_CONTROLLER_STRUCT
	{
		public int m_Count;
		public RuntimeAnimatorController m_AnimatorController;
	}

	// Prefab
	//--------------------------------------------
	private struct PREFAB_STRUCT
	{
		public int m_Count;
		public GameObject m_Prefab;
	}
	//--------------------------------------------

	// GameObject (Ready to use)
	//--------------------------------------------
	private struct GAMEOBJECT_STRUCT
	{
		/// <summary>
		/// Target number of waiting instances; only grows, and only when a set-and-load call asks
		/// for more than are currently waiting.
		/// </summary>
		public int m_Total;
		/// <summary>
		/// Chooses whether f_AutoLoadGameObjectToPool tops this entry up through f_LoadParticle or
		/// f_LoadPrefab.
		/// </summary>
		public bool m_IsParticle;

		/// <summary>
		/// Inactive instances waiting to be handed out; a List is a reference type, so additions
		/// made through a copy of the struct still reach the stored entry.
		/// </summary>
		public List<GameObject> m_GameObjectList;
	}

	//--------------------------------------------

	private enum DATA_TYPE
	{
		/// <summary>
		/// Selects which path dictionary f_LoadData fills.
		/// </summary>
		TEXTURE_FILE = 0,
		SPRITE_FILE,
		CONTROLLER_FILE,
		PREFAB,
		PARTICLE
	}

	/// <summary>
	/// Only one pending request is tracked: a second f_LoadSpriteRetina before the bundle returns
	/// overwrites both this callback and m_SpriteNameLoading.
	/// </summary>
	private CallBackFunc_LoadSpriteRetina m_CallBackFunc_LoadSpriteRetina;
	/// <summary>
	/// Running counter that gives every pooled instance a distinct number in its name; it only
	/// increases.
	/// </summary>
	private int m_GameObject_Count = 0;
	private string m_SpriteNameLoading;

	// Caching
	//------------------------------------------------
	private Dictionary<string, PATH_STRUCT> m_Texture_Files_Path = new Dictionary<string, PATH_STRUCT>();
	private Dictionary<string, PATH_STRUCT> m_Sprites_Files_Path = new Dictionary<string, PATH_STRUCT>();
	private Dictionary<string, PATH_STRUCT> m_Controllers_Files_Path = new Dictionary<string, PATH_STRUCT>();
	private Dictionary<string, PATH_STRUCT> m_Prefabs_Files_Path = new Dictionary<string, PATH_STRUCT>();
	private Dictionary<string, PATH_STRUCT> m_Particle_Files_Path = new Dictionary<string, PATH_STRUCT>();

	/// <summary>
	/// Each pool entry exists only while its asset is loaded; keys are the same names used in the
	/// path tables, except the sprite pool, which is keyed by the Sprite asset's own name.
	/// </summary>
	private Dictionary<string, TEXTURE2D_STRUCT> m_TexturePool = new Dictionary<string, TEXTURE2D_STRUCT>();
	private Dictionary<string, AUDIOCLIP_STRUCT> m_AudioClipPool = new Dictionary<string, AUDIOCLIP_STRUCT>();
	private Dictionary<string, SPRITE_STRUCT> m_SpritePool = new Dictionary<string, SPRITE_STRUCT>();
	/// <summary>
	/// Filled by f_ParsingSpriteLocal, keyed by sprite name with "/" replaced by "-", and holds the
	/// atlas name, rect and pivot for each sprite.
	/// </summary>
	private Dictionary<string, SPRITE_INFORMATION> m_SpriteInformationPool = new Dictionary<string, SPRITE_INFORMATION>();
	private Dictionary<string, ANIMATOR_CONTROLLER_STRUCT> m_AnimatorControllersPool = new Dictionary<string, ANIMATOR_CONTROLLER_STRUCT>();
	//--------------------------------------------------

	private Dictionary<string, PREFAB_STRUCT> m_PrefabsPool = new Dictionary<string, PREFAB_STRUCT>();
	/// <summary>
	/// Particles reuse PREFAB_STRUCT but have their own pool, so a prefab and a particle with the
	/// same name keep separate counts.
	/// </summary>
	private Dictionary<string, PREFAB_STRUCT> m_ParticlePool = new Dictionary<string, PREFAB_STRUCT>();

	/// <summary>
	/// Prefab and particle instance pools share this one dictionary, so a prefab and a particle
	/// with the same name share a single entry.
	/// </summary>
	private Dictionary<string, GAMEOBJECT_STRUCT> m_GameObjectPool = new Dictionary<string, GAMEOBJECT_STRUCT>();
	/// <summary>
	/// Objects handed to f_DestroyGameObject, oldest first, waiting to be destroyed.
	/// </summary>
	private List<GameObject> m_DestroyGameObjectPool = new List<GameObject>();

	private static cResourceController instance = null;
	public static cResourceController Instance
	{
		get {
			// Lazy lookup: an existing component in the scene is reused; otherwise a new
			// GameObject carrying this component is created.
			if (instance == null)
				instance = (cResourceController)FindObjectOfType (typeof(cResourceController));
			if (instance == null)
				instance = new GameObject ("cResourceController").AddComponent<cResourceController>();
			return instance; }
	}

	/// <summary>
	/// Must run once: every table is filled with Dictionary.Add, which throws on a key that is
	/// already present, so a second call would abort on the first repeated name.
	/// </summary>
	public void f_Initation()
	{
		// Load file path data
		//--------------------------------------
		f_LoadData(m_TextureFilePathData.text, DATA_TYPE.TEXTURE_FILE);

		f_LoadData(m_AnimatorControllerFilePathData.text, DATA_TYPE.CONTROLLER_FILE);

		f_LoadData(m_PrefabFilePathData.text, DATA_TYPE.PREFAB);

		f_LoadData(m_ParticleFilePathData.text, DATA_TYPE.PARTICLE);

		// Sprite definitions are parsed into m_SpriteInformationPool only; no sprite asset is
		// loaded until f_LoadSprite or f_LoadSpriteRetina asks for one.
		f_ParsingSpriteLocal(m_SpriteDefineFilePathData.text);
		//--------------------------------------
	}

	/// <summary>
	/// Unknown names return null at once. A first load tries the current path, then the default,
	/// and caches the texture with count 1; later calls return the cached texture and add 1. Two
	/// calls therefore need two f_UnloadTexture2D calls before the asset is released. If neither
	/// path loads, null is returned and nothing is cached, so the next call tries again.
	/// </summary>
	public Texture2D f_LoadTexture2D(string filename)
	{
		if (!m_Texture_Files_Path.ContainsKey(filename))
		{
			Debug.LogError("Khong tim thay Texture " + filename);
			return null;
		}
		
		if (!m_TexturePool.ContainsKey(filename))
		{
			Texture2D t_tex = (Texture2D)Resources.Load(m_Texture_Files_Path[filename].m_CurrentPath, typeof(Texture2D));
			if (t_tex == null)
			{
				t_tex = (Texture2D)Resources.Load(m_Texture_Files_Path[filename].m_DefaultPath, typeof(Texture2D));
			}

			if (t_tex == null)
			{
				cLog.Instance.f_Debug("Khong the load Texture " + filename);
			}
			else
			{
				cLog.Instance.f_Debug("Loaded Texture Name = " + filename);

				TEXTURE2D_STRUCT _t;
				_t = new TEXTURE2D_STRUCT();
				_t.m_Count = 1;
				_t.m_Texture = t_tex;

				m_TexturePool.Add(filename, _t);
			}

			return t_tex;
		}
		else
		{
			// Exist
			TEXTURE2D_STRUCT _t;
			_t = m_TexturePool[filename];
			_t.m_Count++;
			m_TexturePool[filename] = _t;

			return _t.m_Texture;
		}
	}

	public void f_UnloadTexture2D(string filename)
	{
		if (!m_TexturePool.ContainsKey(filename))
		{
			return;
		}

		TEXTURE2D_STRUCT _t;
		_t = m_TexturePool[filename];
		
		_t.m_Count--;
		m_TexturePool[filename] = _t;
		
		// The asset is released only when the last outstanding load has been matched by an unload.
		if (_t.m_Count == 0)
		{
			Resources.UnloadAsset (_t.m_Texture);
			
			m_TexturePool.Remove(filename); 
		}
	}

	/// <summary>
	/// Releases every cached texture whatever its count; later unloads of those names then return
	/// early because the pool is empty.
	/// </summary>
	public void f_UnloadAllTexture2D()
	{
		foreach(KeyValuePair<string, TEXTURE2D_STRUCT> pair in m_TexturePool)
		{
			Resources.UnloadAsset (pair.Value.m_Texture);
		}
		m_TexturePool.Clear();
	}

	// Sprites
	public Sprite f_LoadSprite(string spritename)
	{
		// A sprite not yet pooled is found through its definition: the whole atlas named there is
		// loaded, adding every sprite in it at count 0, and then the requested name is looked up
		// again.
		if (!m_SpritePool.ContainsKey(spritename))
		{
			if (m_SpriteInformationPool.ContainsKey(spritename))
			{
				f_LoadAndStoreSprites(m_SpriteInformationPool[spritename].m_AtlasName);
			}
			else
			{
				cLog.Instance.f_Debug("Sprite pool khong co: " + spritename);
			}
		}

		// Still missing after the atlas load means either no definition exists or the atlas holds
		// no sprite by that name.
		if (!m_SpritePool.ContainsKey(spritename))
		{
			Debug.LogError("Khong the load Sprite: " + spritename);
			return null;
		}

		// The count is raised only on a successful return, so atlas siblings loaded along the way
		// stay at 0 until requested.
		SPRITE_STRUCT _sprs = m_SpritePool[spritename];
		_sprs.m_Count++;
		m_SpritePool[spritename] = _sprs;

		return _sprs.m_Sprite;
	}

	public void f_UnloadSprite(string spritename)
	{
		if (spritename == null)
		{
			Debug.LogError("Khong the unload NULL Sprite");
			return;
		}

		if (!m_SpritePool.ContainsKey(spritename))
		{
			cLog.Instance.f_Debug("Khong the unload Sprite: " + spritename);
			return;
		}
		
		SPRITE_STRUCT _sprs = m_SpritePool[spritename];
		
		// Only the count changes; the sprite stays cached until f_UnloadAllSprite clears the pool.
		_sprs.m_Count--;
		m_SpritePool[spritename] = _sprs;
	}

	public void f_UnloadAllSprite()
	{
		m_SpritePool.Clear();
	}

	/// <summary>
	/// An unknown name yields a default struct, with empty fields, rather than null.
	/// </summary>
	public SPRITE_INFORMATION f_GetSpriteInfo(string spritename)
	{
		if (m_SpriteInformationPool.ContainsKey(spritename))
		{
			return m_SpriteInformationPool[spritename];
		}

		return new SPRITE_INFORMATION();
	}

	/// <summary>
	/// Adds every sprite in the atlas by its asset name; sprite names must be unique across atlases
	/// loaded this way, since Add throws on a name already pooled.
	/// </summary>
	private void f_LoadAndStoreSprites(string filename)
	{
		Sprite[] t_subspr = Resources.LoadAll<Sprite>(filename);
		
		for (int i=0; i < t_subspr.Length; i++)
		{
			SPRITE_STRUCT _s;
			_s = new SPRITE_STRUCT();
			_s.m_Count = 0;
			_s.m_Sprite = t_subspr[i];
			
			m_SpritePool.Add(t_subspr[i].name, _s);
		}
	}

	public void f_ParsingSprite(List<string> spriteList, AssetBundle assetBundle)
	{
	}

	/// <summary>
	/// Unknown names return without invoking the callback. Otherwise the callback and sprite name
	/// are stored and the atlas bundle is requested; the result arrives later through
	/// f_LoadAssetBundleReturn.
	/// </summary>
	public void f_LoadSpriteRetina(string spriteName, CallBackFunc_LoadSpriteRetina callbackFunc)
	{
		if (!m_SpriteInformationPool.ContainsKey(spriteName))
		{
			cLog.Instance.f_Debug("f_LoadSpriteRetina : Khong ton tai Sprite " + spriteName);
			return;
		}

		m_CallBackFunc_LoadSpriteRetina = callbackFunc;

		List<string> _list = new List<string>();

		m_SpriteNameLoading = spriteName;

		_list.Add(m_SpriteInformationPool[spriteName].m_AtlasName);
		cAssetBundleController.Instance.f_GetMultiAssetBundlesForResource(_list);
	}

	public void f_LoadAssetBundleReturn(string assetBundleName, AssetBundle assetBundle)
	{
		cLog.Instance.f_Debug("f_LoadAssetBundleReturn assetBundleName = " + assetBundleName);

		// Drops the first 7 and last 8 characters of the bundle name: a 20-character name gives
		// Substring(7, 5). Names shorter than 15 characters make Substring throw.
		string _textureName = assetBundleName.Substring(7, assetBundleName.Length - 7 - 8);

		cLog.Instance.f_Debug("f_LoadAssetBundleReturn textureName = " + _textureName);

		Texture2D _tex = (Texture2D)assetBundle.Load(_textureName);

		// Uses the sprite name stored by the latest f_LoadSpriteRetina, not anything derived from
		// the bundle name.
		SPRITE_INFORMATION _spriteInfo = m_SpriteInformationPool[m_SpriteNameLoading];

		cLog.Instance.f_Debug("f_LoadAssetBundleReturn t_spriteInfo.m_SpriteFrameRect = " + _spriteInfo.m_Rect);

		// The sprite is cut from the bundle texture using the rect and pivot parsed from the
		// definition file, with pixels per unit taken from global settings.
		Sprite _spr = Sprite.Create
			(
				_tex,
				_spriteInfo.m_Rect,
				_spriteInfo.m_Pivot,
				cGlobalSettings.Instance.m_PixelPerUnit);

		_spr.name = m_SpriteNameLoading;

		// The created sprite goes only to the callback; it is not added to m_SpritePool or
		// counted.
		m_CallBackFunc_LoadSpriteRetina(_spr);
	}

	/// <summary>
	/// Same current-then-default load and counting scheme as f_LoadTexture2D; a failed load returns
	/// null and is not cached.
	/// </summary>
	public RuntimeAnimatorController f_LoadAnimatorController(string aniCtrlName)
	{
		if (!m_Controllers_Files_Path.ContainsKey(aniCtrlName))
		{
			Debug.LogError("Khong tim thay Animator Controller " + aniCtrlName);
			return null;
		}
		
		if (!m_AnimatorControllersPool.ContainsKey(aniCtrlName))
		{
			RuntimeAnimatorController _aniCtrl = (RuntimeAnimatorController)Resources.Load(m_Controllers_Files_Path[aniCtrlName].m_CurrentPath
			                                                                              , typeof(RuntimeAnimatorController));
			
			if (_aniCtrl == null)
			{
				// Find Default
				_aniCtrl = (RuntimeAnimatorController)Resources.Load(m_Controllers_Files_Path[aniCtrlName].m_DefaultPath
				                                                              , typeof(RuntimeAnimatorController));
			}
			
			
			if (_aniCtrl == null)
			{
				cLog.Instance.f_Debug("Khong the load Animator Controller " + aniCtrlName);
			}
			else
			{
				cLog.Instance.f_Debug("Loaded Animator Controller Name = " + aniCtrlName);
				
				ANIMATOR_CONTROLLER_STRUCT _aniCtrlStruct;
				_aniCtrlStruct = new ANIMATOR_CONTROLLER_STRUCT();
				_aniCtrlStruct.m_Count = 1;
				_aniCtrlStruct.m_AnimatorController = _aniCtrl;
				
				m_AnimatorControllersPool.Add(aniCtrlName, _aniCtrlStruct);
			}
			
			return _aniCtrl;
		}
		else
		{
			// Exist
			ANIMATOR_CONTROLLER_STRUCT _s;
			_s = m_AnimatorControllersPool[aniCtrlName];
			_s.m_Count++;
			m_AnimatorControllersPool[aniCtrlName] = _s;
			
			return _s.m_AnimatorController;
		}
	}

	public void f_UnloadAnimatorController(string aniCtrlName)
	{
		if (!m_AnimatorControllersPool.ContainsKey(aniCtrlName))
		{
			return;
		}
		
		ANIMATOR_CONTROLLER_STRUCT _s;
		_s = m_AnimatorControllersPool[aniCtrlName];
		
		_s.m_Count--;
		m_AnimatorControllersPool[aniCtrlName] = _s;
		
		// The controller asset is released when the count reaches zero.
		if (_s.m_Count == 0)
		{
			Resources.UnloadAsset (_s.m_AnimatorController);
			
			m_AnimatorControllersPool.Remove(aniCtrlName); 
		}
	}

	/// <summary>
	/// Empties the pool without calling Resources.UnloadAsset on the controllers.
	/// </summary>
	public void f_UnloadAllAnimatorController()
	{
		m_AnimatorControllersPool.Clear();
	}

	/// <summary>
	/// Same lookup, fallback and counting as the texture loader; pool helpers call this too, so
	/// each call from them also raises the prefab count.
	/// </summary>
	public GameObject f_LoadPrefab(string prefabName)
	{
		if (!m_Prefabs_Files_Path.ContainsKey(prefabName))
		{
			Debug.LogError("Khong tim thay Prefab name " + prefabName);
			return null;
		}

		GameObject _rs = null;

		if (!m_PrefabsPool.ContainsKey(prefabName))
		{
			_rs = (GameObject)Resources.Load(m_Prefabs_Files_Path[prefabName].m_CurrentPath, typeof(GameObject));
			if (_rs == null)
			{
				_rs = (GameObject)Resources.Load(m_Prefabs_Files_Path[prefabName].m_DefaultPath, typeof(GameObject));
			}
			
			if (_rs == null)
			{
				cLog.Instance.f_Debug("Khong the load Prefab " + prefabName);
			}
			else
			{
				cLog.Instance.f_Debug("Loaded Prefab Name = " + _rs);
				
				PREFAB_STRUCT _pre;
				_pre = new PREFAB_STRUCT();
				_pre.m_Count = 1;
				_pre.m_Prefab = _rs;
				
				m_PrefabsPool.Add(prefabName, _pre);
			}
			
			return _rs;
		}
		else
		{
			// Exist
			PREFAB_STRUCT _s;
			_s = m_PrefabsPool[prefabName];
			_s.m_Count++;
			m_PrefabsPool[prefabName] = _s;

			return _s.m_Prefab;
		}
	}

	public void f_UnloadPrefab(string prefabName, bool isForce = false)
	{	
		if (!m_PrefabsPool.ContainsKey(prefabName))
		{
			return;
		}

		PREFAB_STRUCT _s;
		_s = m_PrefabsPool[prefabName];
		
		// Only the count is lowered; the entry stays in the pool even at zero or below, and the
		// prefab stays cached.
		_s.m_Count--;
		m_PrefabsPool[prefabName] = _s;
	}

	public void f_UnloadAllPrefab()
	{
		m_PrefabsPool.Clear();
	}

	public GameObject f_LoadParticle(string particleName)
	{
		if (!m_Particle_Files_Path.ContainsKey(particleName))
		{
			Debug.LogError("Khong tim thay Particle name " + particleName);
			return null;
		}

		GameObject _rs = null;

		if (!m_ParticlePool.ContainsKey(particleName))
		{
			_rs = (GameObject)Resources.Load(m_Particle_Files_Path[particleName].m_CurrentPath, typeof(GameObject));
			if (_rs == null)
			{
				_rs = (GameObject)Resources.Load(m_Particle_Files_Path[particleName].m_DefaultPath, typeof(GameObject));
			}
			
			if (_rs == null)
			{
				cLog.Instance.f_Debug("Khong the load particle " + particleName);
			}
			else
			{
				cLog.Instance.f_Debug("Loaded Particle Name = " + _rs);
				
				PREFAB_STRUCT _pre;
				_pre = new PREFAB_STRUCT();
				_pre.m_Count = 1;
				_pre.m_Prefab = _rs;
				
				m_ParticlePool.Add(particleName, _pre);
			}
			
			return _rs;
		}
		else
		{
			// Exist
			PREFAB_STRUCT _s;
			_s = m_ParticlePool[particleName];
			_s.m_Count++;
			m_ParticlePool[particleName] = _s;
			
			return _s.m_Prefab;
		}
	}

	/// <summary>
	/// At count 1 an unload removes the entry; with isForce the entry is removed at any count, for
	/// example at count 3. Removal drops the cache entry without calling Resources.UnloadAsset.
	/// </summary>
	public void f_UnloadParticle(string prefabName, bool isForce = false)
	{	
		if (!m_ParticlePool.ContainsKey(prefabName))
		{
			return;
		}
		
		PREFAB_STRUCT _s;
		_s = m_ParticlePool[prefabName];
		
		
		_s.m_Count--;
		
		if (_s.m_Count <= 0 || isForce == true)
		{
			m_ParticlePool.Remove(prefabName); 
		}
		else
		{
			m_ParticlePool[prefabName] = _s;
		}
	}

	public void f_UnloadAllParticle()
	{
		m_ParticlePool.Clear();
	}

	/// <summary>
	/// Makes sure at least total inactive instances are waiting. With 2 waiting and total 5, three
	/// are created and m_Total becomes 5; with total 1 nothing is created and nothing is removed.
	/// The prefab must resolve whenever instances are needed, since Instantiate of a null object
	/// throws.
	/// </summary>
	public void f_SetAndLoadGameObjectPool(string prefabName, int total)
	{
		GAMEOBJECT_STRUCT _gob;
		_gob = new GAMEOBJECT_STRUCT();
		_gob.m_IsParticle = false;

		int _needToLoadMore = 0;

		if (m_GameObjectPool.ContainsKey(prefabName))
		{
			// Caculate need to load more
			_gob = m_GameObjectPool[prefabName];
			// Count covers only waiting instances, since handed-out ones are removed from the
			// list.
			if (total > _gob.m_GameObjectList.Count)
			{
				_needToLoadMore = total - _gob.m_GameObjectList.Count;
				_gob.m_Total = total;
			}
		}
		else 
		{
			_needToLoadMore = total;
			_gob.m_Total = total;	
			_gob.m_GameObjectList = new List<GameObject>();
			
			m_GameObjectPool.Add(prefabName, _gob);
		}

		// Called on every invocation, so the prefab's reference count rises by one even when
		// nothing needs creating.
		GameObject _ob = cResourceController.Instance.f_LoadPrefab(prefabName);

		for (int i=0;i< _needToLoadMore; i++)
		{
			m_GameObject_Count ++;

			GameObject _obIns = (GameObject)Object.Instantiate(_ob);
			_obIns.SetActive(false);
			// Se thay ten sau khi dung de co the unload khi khong su dung
			_obIns.name = prefabName + "_" + m_GameObject_Count.ToString() + "_waiting";

			_gob.m_GameObjectList.Add(_obIns);
		}
		
		// Writes the struct back so a changed m_Total is stored; the list itself is shared and
		// needs no write-back.
		m_GameObjectPool[prefabName] = _gob;
	}

	/// <summary>
	/// Particle counterpart of f_SetAndLoadGameObjectPool. If the name already has an entry, the
	/// stored struct replaces the fresh one, so its existing m_IsParticle flag is kept.
	/// </summary>
	public void f_SetAndLoadParticlePool(string prefabName, int total)
	{
		GAMEOBJECT_STRUCT _gob;
		_gob = new GAMEOBJECT_STRUCT();
		_gob.m_IsParticle = true;
		
		int _needToLoadMore = 0;
		
		if (m_GameObjectPool.ContainsKey(prefabName))
		{
			// Caculate need to load more
			_gob = m_GameObjectPool[prefabName];
			if (total > _gob.m_GameObjectList.Count)
			{
				_needToLoadMore = total - _gob.m_GameObjectList.Count;
				_gob.m_Total = total;
			}
		}
		else 
		{
			_needToLoadMore = total;
			_gob.m_Total = total;	
			_gob.m_GameObjectList = new List<GameObject>();
			
			m_GameObjectPool.Add(prefabName, _gob);
		}
		
		GameObject _ob = Instance.f_LoadParticle(prefabName);
		
		for (int i=0;i< _needToLoadMore; i++)
		{
			m_GameObject_Count ++;
			
			GameObject _obIns = (GameObject)Object.Instantiate(_ob);
			_obIns.SetActive(false);
			// Se thay ten sau khi dung de co the unload khi khong su dung
			_obIns.name = prefabName + "_" + m_GameObject_Count.ToString() + "_waiting";
			
			_gob.m_GameObjectList.Add(_obIns);
		}
		
		m_GameObjectPool[prefabName] = _gob;
	}

	/// <summary>
	/// Hands out the oldest waiting instance, activated and renamed. Once removed from the list,
	/// the pool no longer tracks it. An empty or unknown pool falls back to instantiating a fresh
	/// copy through f_LoadPrefab, which also raises the prefab count.
	/// </summary>
	public GameObject f_LoadGameObjectFromPool(string prefabName)
	{
		if (m_GameObjectPool.ContainsKey(prefabName))
		{
			GAMEOBJECT_STRUCT _gob = m_GameObjectPool[prefabName];

			if (_gob.m_GameObjectList.Count > 0)
			{
				GameObject _returnGameO = _gob.m_GameObjectList[0];
				_gob.m_GameObjectList.RemoveAt(0);
				m_GameObjectPool[prefabName] = _gob;

				_returnGameO.SetActive(true);
				_returnGameO.name = prefabName + "_using";
				
				return _returnGameO;
			}
		}

		return (GameObject)Object.Instantiate(Instance.f_LoadPrefab(prefabName));
	}

	/// <summary>
	/// Same as f_LoadGameObjectFromPool, but the fallback instantiates through f_LoadParticle.
	/// </summary>
	public GameObject f_LoadParticleFromPool(string particleName)
	{
		if (m_GameObjectPool.ContainsKey(particleName))
		{
			GAMEOBJECT_STRUCT _gob = m_GameObjectPool[particleName];
			
			if (_gob.m_GameObjectList.Count > 0)
			{
				GameObject _returnGameO = _gob.m_GameObjectList[0];
				_gob.m_GameObjectList.RemoveAt(0);
				m_GameObjectPool[particleName] = _gob;
				
				_returnGameO.SetActive(true);
				_returnGameO.name = particleName + "_using";
				
				return _returnGameO;
			}
		}
		
		return (GameObject)Object.Instantiate(Instance.f_LoadParticle(particleName));
	}

	/// <summary>
	/// Destroys only instances still waiting; ones already handed out are untouched, and the prefab
	/// or particle counts are not lowered.
	/// </summary>
	public void f_UnloadGameObjectFromPool(string prefabName)
	{
		if (m_GameObjectPool.ContainsKey(prefabName))
		{
			GAMEOBJECT_STRUCT _gob = m_GameObjectPool[prefabName];

			for (int i = 0; i < _gob.m_GameObjectList.Count; i++)
			{
				Object.Destroy (_gob.m_GameObjectList[i]);
			}

			_gob.m_GameObjectList.Clear();

			m_GameObjectPool.Remove(prefabName);
		}
	}

	public void f_UnloadAllGameObjectFromPool()
	{
		// Clearing each list while enumerating is allowed because the dictionary itself is not
		// modified until after the loop.
		foreach(KeyValuePair<string, GAMEOBJECT_STRUCT> _gob in m_GameObjectPool)
		{
			for (int i = 0; i < _gob.Value.m_GameObjectList.Count; i++)
			{
				Object.Destroy (_gob.Value.m_GameObjectList[i]);
			}
			
			_gob.Value.m_GameObjectList.Clear();
		}

		m_GameObjectPool.Clear();
	}

	/// <summary>
	/// Tops up pools toward their m_Total, creating at most 5 instances per call across all entries
	/// in dictionary order. For example, with A short by 3 and B short by 4, A gets 3, B is capped
	/// at 2, and the loop stops; repeated calls spread the work out.
	/// </summary>
	public void f_AutoLoadGameObjectToPool()
	{
		int _totalToLoad = 5;
		int _loaded = 0;

		foreach(KeyValuePair<string, GAMEOBJECT_STRUCT> _gob in m_GameObjectPool)
		{
			int _needToLoadMore = 0;
			if (_gob.Value.m_GameObjectList.Count < _gob.Value.m_Total)
			{
				_needToLoadMore = _gob.Value.m_Total - _gob.Value.m_GameObjectList.Count;
			}

			if (_needToLoadMore + _loaded > _totalToLoad)
			{
				_needToLoadMore = _totalToLoad - _loaded;
			}

			// save total loaded
			_loaded += _needToLoadMore;

			GameObject _ob = null;

			// Every visited entry calls its loader, raising that asset's reference count even when
			// it needs no new instances.
			if (_gob.Value.m_IsParticle == true)
				_ob = Instance.f_LoadParticle(_gob.Key);
			else
				_ob = Instance.f_LoadPrefab(_gob.Key);

			for (int i=0;i< _needToLoadMore; i++)
			{
				m_GameObject_Count ++;
				
				GameObject _obIns = (GameObject)Object.Instantiate(_ob);
				_obIns.SetActive(false);
				// Se thay ten sau khi dung de co the unload khi khong su dung
				_obIns.name = _gob.Key + "_" + m_GameObject_Count.ToString() + "_waiting";
				
				// _gob.Value is a copy, but its list is the stored one, so instances land in the
				// pool; adding to a list does not invalidate the dictionary enumerator.
				_gob.Value.m_GameObjectList.Add(_obIns);
			}

			if (_loaded >= _totalToLoad)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Deferred destruction: the object is renamed, hidden and queued, and is destroyed later by
	/// f_AutoDestroyGameObject or f_DestroyAllOfGameObject.
	/// </summary>
	public void f_DestroyGameObject(GameObject iGameObject)
	{
		// Change Name
		iGameObject.name = iGameObject.name + "_destroying";
		iGameObject.SetActive(false);
		
		m_DestroyGameObjectPool.Add(iGameObject);
	}

	/// <summary>
	/// Destroys at most one queued object per call, oldest first.
	/// </summary>
	public void f_AutoDestroyGameObject()
	{
		if (m_DestroyGameObjectPool.Count > 0)
		{
			Object.Destroy (m_DestroyGameObjectPool[0]);
			m_DestroyGameObjectPool.RemoveAt(0);
		}
	}

	public void f_DestroyAllOfGameObject()
	{
		for (int i=0; i < m_DestroyGameObjectPool.Count; i++)
		{
			Object.Destroy (m_DestroyGameObjectPool[i]);
		}
		m_DestroyGameObjectPool.Clear();
	}

	/// <summary>
	/// Null or empty names return null without touching the pool. Clips load from the "sound/"
	/// folder and are counted like textures; a failed load is not cached.
	/// </summary>
	public AudioClip f_GetAudioClip(string filename)
	{
		if (filename == null)
			return null;

		if (filename == string.Empty)
			return null;

		if (m_AudioClipPool.ContainsKey(filename))
		{
			AUDIOCLIP_STRUCT _s;
			_s = new AUDIOCLIP_STRUCT();
			_s = m_AudioClipPool[filename];
			_s.m_Count++;
			m_AudioClipPool[filename] = _s;
			
			return m_AudioClipPool[filename].m_Clip;
		}
		
		AudioClip _clip = (AudioClip)Resources.Load ("sound/" + filename, typeof(AudioClip));
		
		// Add Sound to pool
		if (_clip != null)
		{
			AUDIOCLIP_STRUCT _s;
			_s = new AUDIOCLIP_STRUCT();
			
			_s.m_Count = 1;
			_s.m_Clip = _clip;
			
			m_AudioClipPool.Add(filename, _s);
		}

		return _clip;
	}

	public void f_UnloadAudioClip(string filename)
	{
		if (filename == null)
			return;

		if (filename == string.Empty)
			return;

		if (m_AudioClipPool.ContainsKey(filename))
		{
			AUDIOCLIP_STRUCT _s;
			_s = m_AudioClipPool[filename];

			_s.m_Count--;
			
			// The clip is released only when every load has been matched by an unload; otherwise
			// the lowered count is written back.
			if (_s.m_Count == 0)
			{
				Resources.UnloadAsset (_s.m_Clip);
				_s.m_Clip = null;

				m_AudioClipPool.Remove(filename);
			}
			else
			{
				m_AudioClipPool[filename] = _s;
			}
		}
	}
	
	//-------------------------------------------
	// Function Private
	//-------------------------------------------

	private void f_LoadData(string text, DATA_TYPE type)
	{
		// When the configured particle folder differs from "prefabs/particle_1.00", particle paths
		// get that text replaced in their current path while the default keeps the original. For
		// example, "fx:prefabs/particle_1.00/fire" with folder "prefabs/particle_2" loads
		// "prefabs/particle_2/fire" first.
		string _folderName = cGlobalSettings.Instance._ParticleFolderName;
		bool _changeToParticle = false;

		if (_folderName != "prefabs/particle_1.00")
		{
			_changeToParticle = true;
		}

		char[] _splitChar1 = new char[]{'\n'};
		char[] _splitChar2 = new char[]{':'};
		
		// Lines are split on '\n' only, so a '\r' from Windows line endings stays at the end of
		// the path.
		string[] _dataLine = text.Split(_splitChar1);	
		
		for (int i = 0;i < _dataLine.Length; i++)
		{
			string[] _text_datas = _dataLine[i].Split(_splitChar2);
			
			// A line must contain exactly one colon; lines without one, or with a colon inside the
			// path, are skipped. The key is used untrimmed.
			if (_text_datas.Length == 2)
			{
				string _temp = _text_datas[1];
				string _default = _temp;

				if (type == DATA_TYPE.PARTICLE && _changeToParticle == true)
				{
					_temp = _temp.Replace("prefabs/particle_1.00", _folderName);
				}

				PATH_STRUCT _struct = new PATH_STRUCT(_default, _temp);	

				switch (type)
				{			
					case DATA_TYPE.TEXTURE_FILE:
					{
						// Add throws on a duplicate key, so a repeated name in a file stops
						// parsing there.
						m_Texture_Files_Path.Add(_text_datas[0], _struct);
						break;
					}
					
					case DATA_TYPE.SPRITE_FILE:
					{
						m_Sprites_Files_Path.Add(_text_datas[0], _struct);
						break;
					}

					case DATA_TYPE.CONTROLLER_FILE:
					{
						m_Controllers_Files_Path.Add(_text_datas[0], _struct);
						break;
					}
				
					case DATA_TYPE.PREFAB:
					{
						m_Prefabs_Files_Path.Add(_text_datas[0], _struct);
						break;
					}

					case DATA_TYPE.PARTICLE:
					{
						m_Particle_Files_Path.Add(_text_datas[0], _struct);
						break;
					}
				}
			}
		}
	}

	//-------------------------------------------------
	// SPRITE
	//-------------------------------------------------
	private void f_ParsingSpriteLocal(string text)
	{
		// Each definition line needs at least 8 ';' fields. For example,
		// "ui;icons/star;0;0;32;32;0.5;0.5" gives name "icons-star", rect (0,0,32,32), pivot
		// (0.5,0.5) and alignment Center.
		char[] _splitChar1 = new char[]{'\n'};

		string[] _dataLine = text.Split(_splitChar1);	

		foreach( string temp in _dataLine )
		{
			// Blank lines, "#" comments, lines starting with ':' and lines under 7 characters are
			// ignored.
			if (string.IsNullOrEmpty(temp) || temp.StartsWith("#") || temp.StartsWith(":"))
				continue;

			if (temp.Length < 7)
				continue;


			// AtlasName;SpriteName;x;y;width;height;pivotX;pivotY
			string[] _datas = temp.Split(new char[]{';'});

			// A line with fewer than 8 fields is skipped; parsing goes on with the next line.
			if (_datas.Length < 8)
				continue;

			SPRITE_INFORMATION _sprInfo;
			_sprInfo = new SPRITE_INFORMATION();

			_sprInfo.m_AtlasName = _datas[0];
			// The "/" to "-" replacement means lookups through f_LoadSprite, f_GetSpriteInfo and
			// f_LoadSpriteRetina must use the dashed form.
			_sprInfo.m_Name = _datas[1].Replace("/", "-");
			
			// float.Parse follows the current culture and throws FormatException on a malformed
			// field, which aborts the whole parse.
			float _x = float.Parse(_datas[2]);
			float _y = float.Parse(_datas[3]);
			
			float _width = float.Parse(_datas[4]);
			float _height = float.Parse(_datas[5]);
			
			_sprInfo.m_Rect = new Rect(_x, _y, _width, _height);
			
			float _pivotX = float.Parse(_datas[6]);
			float _pivotY = float.Parse(_datas[7]);
			
			// The chain below matches the pivot exactly against the nine standard corner, edge and
			// center points; anything else, such as (0.25, 0.5), becomes Custom.
			_sprInfo.m_Pivot = new Vector2(_pivotX, _pivotY);
			
			// Pivot
			if (_pivotX == 0 && _pivotY == 0)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.BottomLeft;
			}
			else if (_pivotX == 0.5f && _pivotY == 0)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.BottomCenter;
			}
			else if (_pivotX == 1 && _pivotY == 0)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.BottomRight;
			}
			else if (_pivotX == 0 && _pivotY == 0.5f)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.LeftCenter;
			}
			else if (_pivotX == 0.5f && _pivotY == 0.5f)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.Center;
			}
			else if (_pivotX == 1 && _pivotY == 0.5f)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.RightCenter;
			}
			else if (_pivotX == 0 && _pivotY == 1)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.TopLeft;
			}
			else if (_pivotX == 0.5f && _pivotY == 1)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.TopCenter;
			}
			else if (_pivotX == 1 && _pivotY == 1)
			{
				_sprInfo.m_Alignment = (int)SpriteAlignment.TopRight;
			}
			else
			{
				// Custom
				_sprInfo.m_Alignment = (int)SpriteAlignment.Custom;
			}



			// A repeated sprite name is logged and the first definition is kept.
			if (m_SpriteInformationPool.ContainsKey(_sprInfo.m_Name))
			{
				Debug.LogError("Trung Image Name = " + _sprInfo.m_Name);
			}
			else
			{
				m_SpriteInformationPool.Add(_sprInfo.m_Name, _sprInfo);
			}
		}
	}

	//-------------------------------------------
	// Function Private End
	//-------------------------------------------
}
