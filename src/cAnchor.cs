/*
 * Places a UI object once, in Start, from an anchor spec. The pivot is a fraction of a 640x960
 * reference layout. For each axis it becomes a screen pixel position based on the anchor side and
 * scaling type. That position is converted to world units and applied together with the global
 * scale. Horizontal and vertical anchoring are worked out independently, and later screen size
 * changes are not followed. Pixel y grows downward and is negated on conversion.
 */
using UnityEngine;

[System.Serializable]
public class X_ANCHOR_DATA
{
    public ANCHOR_X_SIDE m_AnchorSide;
    public ANCHOR_TYPE m_AnchorType;
    public bool m_IsSnapSide = true;
}

[System.Serializable]
public class Y_ANCHOR_DATA
{
    public ANCHOR_Y_SIDE m_AnchorSide;
    public ANCHOR_TYPE m_AnchorType;
    public bool m_IsSnapSide = true;
}

public class cAnchor : MonoBehaviour
{
    public X_ANCHOR_DATA m_X_AnchorData;
    public Y_ANCHOR_DATA m_Y_AnchorData;
    /// <summary>
    /// x and y are fractions of the reference layout; z passes through unchanged into the final
    /// world position.
    /// </summary>
    public Vector3 m_Pivot = new Vector3(0.5f,0.5f,0f);
    public Vector2 m_Size = new Vector2(0f, 0f);
    /// <summary>
    /// Reference layout size that the m_Pivot fractions and the SCALE_SIDE ratios are measured
    /// against.
    /// </summary>
    private Vector2 m_DefaultViewSize = new Vector2(640f, 960f);

    public void Start()
    {
        // Pivot in reference pixels, e.g. pivot (0.1, 0.2) gives (64, 192).
        Vector2 f_vPivot = new Vector2(m_Pivot.x * m_DefaultViewSize.x, m_Pivot.y * m_DefaultViewSize.y);
        Vector2 f_vHalfSize = new Vector2(m_Size.x * cGlobalSettings.Instance._Scale, m_Size.y * cGlobalSettings.Instance._Scale);
        // Fallback position for any side value not handled below: the pivot fraction of the real
        // screen size.
        Vector3 f_vPosition = new Vector3(Screen.width * m_Pivot.x, Screen.height * m_Pivot.y, m_Pivot.z);

        switch (m_X_AnchorData.m_AnchorSide)
        {
            case ANCHOR_X_SIDE.LEFT:
                switch (m_X_AnchorData.m_AnchorType)
                {
                    case ANCHOR_TYPE.FIXED_PIXEL:
                        f_vPosition.x = f_vPivot.x;
                        break;
                    case ANCHOR_TYPE.SCALE_RATIO:
                        f_vPosition.x = f_vPivot.x * cGlobalSettings.Instance._Scale;
                        break;
                    // SCALE_SIDE stretches by the ratio of screen width to reference width: pivot
                    // x 64 on a 1280-wide screen gives 64 * (1280 / 640) = 128.
                    case ANCHOR_TYPE.SCALE_SIDE:
                        f_vPosition.x = f_vPivot.x * (Screen.width / m_DefaultViewSize.x);
                        break;
                }
                if (m_X_AnchorData.m_IsSnapSide)
                {
                    if (f_vPosition.x > (f_vHalfSize.x / 2f))
                    {
                        f_vPosition.x = 0f;
                    }
                }
                break;
            // Right anchoring takes the distance from the reference right edge and subtracts it
            // from the screen width. On a 1280-wide screen with pivot x 64, FIXED_PIXEL gives 1216
            // and SCALE_SIDE gives 1280 - 576 * 2 = 128.
            case ANCHOR_X_SIDE.RIGHT:
                switch (m_X_AnchorData.m_AnchorType)
                {
                    case ANCHOR_TYPE.FIXED_PIXEL:
                        f_vPosition.x = Screen.width - f_vPivot.x;
                        break;
                    case ANCHOR_TYPE.SCALE_RATIO:
                        f_vPosition.x = Screen.width - (m_DefaultViewSize.x - f_vPivot.x) * cGlobalSettings.Instance._Scale;
                        break;
                    case ANCHOR_TYPE.SCALE_SIDE:
                        f_vPosition.x = Screen.width - (m_DefaultViewSize.x - f_vPivot.x) * (Screen.width / m_DefaultViewSize.x);
                        break;
                }
                if (m_X_AnchorData.m_IsSnapSide)
                {
                    if (f_vPosition.x + (f_vHalfSize.x / 2f) > Screen.width)
                    {
                        f_vPosition.x = Screen.width - (f_vHalfSize.x / 2f);
                    }
                }
                break;
        }

        switch (m_Y_AnchorData.m_AnchorSide)
        {
            // Vertical anchoring mirrors the horizontal case, with TOP measured from y = 0 and
            // BOTTOM from Screen.height.
            case ANCHOR_Y_SIDE.TOP:
                switch (m_Y_AnchorData.m_AnchorType)
                {
                    case ANCHOR_TYPE.FIXED_PIXEL:
                        f_vPosition.y = f_vPivot.y;
                        break;
                    case ANCHOR_TYPE.SCALE_RATIO:
                        f_vPosition.y = f_vPivot.y * cGlobalSettings.Instance._Scale;
                        break;
                    case ANCHOR_TYPE.SCALE_SIDE:
                        f_vPosition.y = f_vPivot.y * (Screen.height / m_DefaultViewSize.y);
                        break;
                }
                if (m_Y_AnchorData.m_IsSnapSide)
                {
                    if (f_vPosition.y > (f_vHalfSize.y / 2f))
                    {
                        f_vPosition.y = 0f;
                    }
                }
                break;
            case ANCHOR_Y_SIDE.BOTTOM:
                switch (m_Y_AnchorData.m_AnchorType)
                {
                    case ANCHOR_TYPE.FIXED_PIXEL:
                        f_vPosition.y = Screen.height - f_vPivot.y;
                        break;
                    case ANCHOR_TYPE.SCALE_RATIO:
                        f_vPosition.y = Screen.height - (m_DefaultViewSize.y - f_vPivot.y) * cGlobalSettings.Instance._Scale;
                        break;
                    case ANCHOR_TYPE.SCALE_SIDE:
                        f_vPosition.y = Screen.height - (m_DefaultViewSize.y - f_vPivot.y) * (Screen.height / m_DefaultViewSize.y);
                        break;
                }
                if (m_Y_AnchorData.m_IsSnapSide)
                {
                    if (f_vPosition.y + (f_vHalfSize.y / 2f) < Screen.height)
                    {
                        f_vPosition.y = Screen.height - (f_vHalfSize.y / 2f);
                    }
                }
                break;
        }

        // Divides by the global pixels-per-unit and flips y, so downward pixel offsets become
        // negative world y; z is left untouched.
        f_vPosition = f_Private_ConvertPositionToUnit(f_vPosition);
        gameObject.transform.position = f_vPosition;
        // Scale is applied uniformly on x and y, using the same global scale as the SCALE_RATIO
        // offsets.
        gameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1f);
    }

    private Vector2 f_Private_ConvertPositionToUnit(Vector2 pixel)
    {
        pixel.x = pixel.x / cGlobalSettings.Instance.m_PixelPerUnit;
        pixel.y = -pixel.y / cGlobalSettings.Instance.m_PixelPerUnit;
        return pixel;
    }

    private Vector3 f_Private_ConvertPositionToUnit(Vector3 pixel)
    {
        pixel.x = pixel.x / cGlobalSettings.Instance.m_PixelPerUnit;
        pixel.y = -pixel.y / cGlobalSettings.Instance.m_PixelPerUnit;
        return pixel;
    }
}
