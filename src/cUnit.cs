/*
 * Wraps one scene GameObject built from a static sprite, an animated sprite, a prefab or a
 * particle. Assets are loaded through the resource controller and scaled by the global scale.
 * Positions are given in pixels and converted to world units with y flipped. The last center
 * position is kept so f_SwitchType can rebuild the object in place. A static counter shared by all
 * units keeps generated object names distinct.
 */
using UnityEngine;

public class cUnit
{
    /// <summary>
    /// Shared by every instance and incremented on each construction and each public
    /// f_Create_Prefab call; its current value is appended to object names.
    /// </summary>
    private static int m_ID = 0;

    protected UNIT_TYPE m_UnitType;
    protected string m_GameObjectName;
    protected GameObject m_GameObject;
    /// <summary>
    /// Last center position in pixels, reused by f_SwitchType to place the rebuilt object.
    /// </summary>
    protected Vector2i m_Position;

    protected Animator m_Animator;
    protected cEffectEventController m_EffectEventController;
    protected SpriteRenderer m_SpriteRenderer;

    private string m_PrefabName;
    protected string m_SpriteName;
    protected string m_AniCtrlName;

    protected SPRITE_INFORMATION m_SpriteInfo;
    /// <summary>
    /// Sprite size in pixels, used to offset top-left placement; f_SwitchType resets it to zero for
    /// prefabs and particles.
    /// </summary>
    private Vector2i m_Size;

    // Getter 

    #region GETTER
    public UNIT_TYPE _unitType
    {
        get
        {
            return m_UnitType;
        }
    }
    public string _gameObjectName
    {
        get
        {
            return m_GameObjectName;
        }
    }
    public GameObject _gameObject
    {
        get
        {
            return m_GameObject;
        }
    }
    public Vector2i _positionCenter
    {
        get
        {
            return m_Position;
        }
    }
    public Animator _animator
    {
        get
        {
            return m_Animator;
        }
    }

    public cEffectEventController _effectEventController
    {
        get
        {
            return m_EffectEventController;
        }
    }
    public SpriteRenderer _spriteRenderer
    {
        get
        {
            return m_SpriteRenderer;
        }
    }

    public string _prefabName
    {
        get
        {
            return m_PrefabName;
        }
    }

    #endregion

    /// <summary>
    /// Creates no GameObject, leaving the caller to build one later, as cIceSpirit does with
    /// f_Create_Prefab.
    /// </summary>
    public cUnit()
    {
        m_ID++;
    }
    public cUnit(UNIT_TYPE type, string name)
    {
        m_ID++;
        m_UnitType = type;
        // DYNAMIC_SPRITE and any other type not tested here leave the unit without a GameObject
        // from this constructor.
        if (type == UNIT_TYPE.STATIC_SPRITE)
        {
            f_Create_StaticSprite(name, cGlobalSettings.Instance._Scale);
        }
        else
        {
            if (type == UNIT_TYPE.PREFAB || type == UNIT_TYPE.PARTICLE)
            {
                f_Create_Prefab(name, cGlobalSettings.Instance._Scale);
            }
        }
    }
    public cUnit(string spriteName, string layerName, int layerOrder)
    {
        m_ID++;
        m_UnitType = UNIT_TYPE.STATIC_SPRITE;
        f_Create_StaticSprite(spriteName, cGlobalSettings.Instance._Scale);
        f_SetLayer(layerName, layerOrder);
    }
    public cUnit(string spriteName, string aniCtrlName)
    {
        m_ID++;
        m_UnitType = UNIT_TYPE.DYNAMIC_SPRITE;
        f_Create_DynamicSprite(spriteName, aniCtrlName, cGlobalSettings.Instance._Scale);
    }
    public cUnit(string spriteName, string aniCtrlName, string layerName, int layerOrder)
    {
        m_ID++;
        m_UnitType = UNIT_TYPE.DYNAMIC_SPRITE;
        f_Create_DynamicSprite(spriteName, aniCtrlName, cGlobalSettings.Instance._Scale);
        f_SetLayer(layerName, layerOrder);
    }

    private void f_Create_StaticSprite(string spriteName, float scale)
    {
        m_SpriteName = spriteName;
        // Names take the form sprite_id, e.g. gem_12, using the shared counter.
        m_GameObjectName = spriteName + "_" + m_ID;
        m_GameObject = new GameObject(m_GameObjectName);
        m_SpriteRenderer = m_GameObject.AddComponent<SpriteRenderer>();
        m_SpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(spriteName);
        m_SpriteInfo = cResourceController.Instance.f_GetSpriteInfo(spriteName);
        m_GameObject.transform.localScale = new Vector3(scale, scale, 1f);
        m_Size = new Vector2i(m_SpriteInfo.m_Rect.width, m_SpriteInfo.m_Rect.height);
    }
    private void f_Create_DynamicSprite(string spriteName, string aniCtrlName, float scale)
    {
        m_SpriteName = spriteName;
        m_AniCtrlName = aniCtrlName;
        m_GameObjectName = spriteName + "_" + m_ID;
        m_GameObject = new GameObject(m_GameObjectName);
        m_SpriteRenderer = m_GameObject.AddComponent<SpriteRenderer>();
        m_SpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(spriteName);
        m_SpriteInfo = cResourceController.Instance.f_GetSpriteInfo(spriteName);
        // Animated sprites also get an Animator with the named controller and an effect-event
        // component, both exposed through the getters.
        m_Animator = m_GameObject.AddComponent<Animator>();
        m_Animator.runtimeAnimatorController = cResourceController.Instance.f_LoadAnimatorController(m_AniCtrlName);
        m_EffectEventController = m_GameObject.AddComponent<cEffectEventController>();
        m_GameObject.transform.localScale = new Vector3(scale, scale, 1f);
        m_Size = new Vector2i(m_SpriteInfo.m_Rect.width, m_SpriteInfo.m_Rect.height);
    }
    private void f_Create_Prefab(string prefabName, float scale)
    {
        m_PrefabName = prefabName;
        m_GameObjectName = m_PrefabName + "_" + m_ID;
        // Only PREFAB and PARTICLE load an asset, so m_UnitType must be set before this call.
        if (m_UnitType == UNIT_TYPE.PREFAB)
        {
            m_GameObject = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadPrefab(prefabName));
        }
        else if (m_UnitType == UNIT_TYPE.PARTICLE)
        {
            m_GameObject = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(prefabName));
        }
        m_GameObject.name = m_GameObjectName;
        m_GameObject.transform.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Public entry point that forces the PREFAB type and advances the counter before building.
    /// </summary>
    public void f_Create_Prefab(string name)
    {
        m_ID++;
        m_UnitType = UNIT_TYPE.PREFAB;
        f_Create_Prefab(name, cGlobalSettings.Instance._Scale);
    }

    public void f_UnloadResource()
    {
        if (m_GameObject != null)
        {
            cResourceController.Instance.f_DestroyGameObject(m_GameObject);
            m_GameObject = null;
        }
    }

    public void f_SetPositionCenter(Vector2i position)
    {
        m_Position = position;
        // Keeps the current z and replaces only x and y. Pixel y is negated, e.g. (320, 480) at
        // 100 pixels per unit becomes (3.2, -4.8).
        Vector3 v = m_GameObject.transform.position;
        v.x = f_ChangePixelToUnit(position.x);
        v.y = -f_ChangePixelToUnit(position.y);
        m_GameObject.transform.position = v;
    }
    public void f_SetPositionCenter(int x, int y)
    {
        f_SetPositionCenter(new Vector2i(x, y));
    }

    /// <summary>
    /// Shifts by half the sprite size, e.g. a 64x32 sprite with top-left (10, 10) is centered at
    /// (42, 26).
    /// </summary>
    public void f_SetPositionTopLeft(Vector2i position)
    {
        position.x += (int)(m_Size.width / 2f);
        position.y += (int)(m_Size.height / 2f);
        f_SetPositionCenter(position);
    }
    public void f_SetPositionTopLeft(int x, int y)
    {
        f_SetPositionTopLeft(new Vector2i(x, y));
    }
    public void f_RotateCenter(float angle)
    {
        m_GameObject.transform.Rotate(0f, 0f, angle);
    }
    public void f_Scale(float scale)
    {
        m_GameObject.transform.localScale = m_GameObject.transform.localScale * scale;
    }
    public void f_FixScale(float scale)
    {
        // Replaces the scale outright, unlike f_Scale, which multiplies the current one.
        m_GameObject.transform.localScale = new Vector2(scale, scale);
    }
    public void f_SetParent(GameObject parentGameObject)
    {
        m_GameObject.transform.parent = parentGameObject.transform;
    }
    public void f_SetLayer(string layerName, int layerOrder)
    {
        // Prefab units are skipped, so a prefab's own renderer sorting is left as it is.
        if (m_UnitType == UNIT_TYPE.PREFAB)
        {
            return;
        }
        m_SpriteRenderer.sortingLayerName = layerName;
        m_SpriteRenderer.sortingOrder = layerOrder;
    }
    /// <summary>
    /// Destroys the current object, builds the new one under a fresh name and restores the saved
    /// center position. The old object's parent, rotation and extra scale are not carried over.
    /// </summary>
    public void f_SwitchType(UNIT_TYPE type, string name)
    {
        f_UnloadResource();
        if (type == UNIT_TYPE.STATIC_SPRITE)
        {
            m_UnitType = UNIT_TYPE.STATIC_SPRITE;
            f_Create_StaticSprite(name, cGlobalSettings.Instance._Scale);
        }
        else
        {
            if (type == UNIT_TYPE.PREFAB || type == UNIT_TYPE.PARTICLE)
            {
                m_UnitType = type;
                m_Size = new Vector2i(0, 0);
                f_Create_Prefab(name, cGlobalSettings.Instance._Scale);
            }
        }
        f_SetPositionCenter(m_Position);
    }

    protected float f_ChangePixelToUnit(float pixel)
    {
        return pixel / cGlobalSettings.Instance.m_PixelPerUnit;
    }
}
