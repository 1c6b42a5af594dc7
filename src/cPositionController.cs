using UnityEngine;

public class cPositionController
{
    #region data
    /// <summary>
    /// this controls the position of the board and gems. The structure is of script assumes that the graphics
    /// coordinates are exactly the same as the game locations, with the exception of how this needs to be translated
    /// so the pixel values are correctly positioned on the screen compared to the Game Engine isometric grid; 
    /// </summary>

    Vector2i m_BoardSize; // how many gems wide is it,  ( not pixels)
    Rect m_BoardRect;  // actual position (in pixels) relative to screen
    Vector2i m_GemSize; // width/height of gem in pixels
    Vector2i[,] m_PositionMatrix; // [x][y]   This has the exact same size as the board ( x- width, y - height), and shows the x/y (in pixels, relative to screen)

    #endregion  data

    public cPositionController()
    {
        m_GemSize = cGlobalSettings.Instance._GemSize;
        m_BoardSize = cGlobalSettings.Instance._BoardSize;
        m_BoardRect = cGlobalSettings.Instance.boardRect;
        // Positions are computed once, so later changes to cGlobalSettings are not reflected here.
        m_PositionMatrix = new Vector2i[m_BoardSize.width, m_BoardSize.height];
        for (int i = 0; i < m_BoardSize.width; ++i)
        {
            for (int j = 0; j < m_BoardSize.height; ++j)
            {
                // Top-left corner of the cell. With board x = 100 and gems 64 wide, column 3
                // starts at 292.
                int x = (int)m_BoardRect.x + i * m_GemSize.width;
                int y = (int)m_BoardRect.y + j * m_GemSize.height;
                m_PositionMatrix[i, j] = new Vector2i(x, y);
            }
        }
    }

    #region singleton
    static cPositionController instance = null;
    public static cPositionController Instance
    {
        get
        {
            // Created on first access, so cGlobalSettings must already hold the board values by
            // then.
            if (instance == null)
            {
                instance = new cPositionController();
            }
            return instance;
        }
    }
    #endregion singleton

    #region conversions
    /// <summary>
    /// Convert any position ( relative to screen) to the location (or cell) on the game board
    /// The cell represents the gem itself, with its x/y value representing where it is on the board
    /// </summary>
    /// <returns> location on the game board (or -1,-1) if outside</returns>
    public Vector2i f_ConvertPositionToLocation(int iX, int iY)
    {
        return f_ConvertPositionToLocation(new Vector2i(iX, iY));
    }
    /// <summary>
    /// Convert any position ( relative to screen) to the location (or cell) on the game board
    /// The cell represents the gem itself, with its x/y value representing where it is on the board
    /// </summary>
    /// <returns> location on the game board (or -1,-1)</returns>
    public Vector2i f_ConvertPositionToLocation(float iX, float iY)
    {
        return f_ConvertPositionToLocation(new Vector2i(iX, iY));
    }
    /// <summary>
    /// Convert any position ( relative to screen) to the location (or cell) on the game board
    /// The cell represents the gem itself, with its x/y value representing where it is on the board
    /// </summary>
    /// <returns>gem coordinates on internal game board. returns (-1,-1) if outside the (visual) game board</returns>
    public Vector2i f_ConvertPositionToLocation(Vector2i t_position)
    {
        // Reads the board rect and gem size from cGlobalSettings on every call, not from the
        // values cached at construction.
        Rect tDestRect = cGlobalSettings.Instance.boardRect;

        int leftX = (int)tDestRect.x;
        int topY = (int)tDestRect.y;

        // Left and top edges are inclusive, right and bottom exclusive. With x = 100, width = 400
        // and gems 50 wide, x = 499 gives column 7 and x = 500 gives -1.
        if (t_position.x >= leftX &&
            t_position.x < (leftX + (int)tDestRect.width) &&
            t_position.y >= topY &&
            t_position.y < (topY + (int)tDestRect.height))
        {
            // The offset is never negative here, so integer division rounds down to the cell.
            int x = (t_position.x - leftX) / cGlobalSettings.Instance.m_GemWidth;
            int y = Mathf.FloorToInt((t_position.y - topY) / cGlobalSettings.Instance.m_GemHeight);
            return new Vector2i(x, y);
        }
        return new Vector2i(-1, -1);
    }

    /// <summary>
    /// Convert the game board location to the (real position) on the screen
    /// </summary>
    public Vector2i f_ConvertLocationToPosition(Vector2i i_location)
    {
        // Throws IndexOutOfRangeException on (-1,-1), so results from f_ConvertPositionToLocation
        // must be checked first.
        return m_PositionMatrix[i_location.x, i_location.y];
    }
    /// <summary>
    /// Convert the game board location to the center of the gem (in pixels) on the screen
    /// </summary>
    public Vector2i f_ConvertLocationToCenterPosition(Vector2i i_location)
    {
        Vector2i Postion = m_PositionMatrix[i_location.x, i_location.y];
        // Integer halving, so a 65-pixel gem puts the centre 32 pixels in.
        Postion.x += m_GemSize.width / 2;
        Postion.y += m_GemSize.height / 2;
        return Postion;
    }

    /// <summary>
    /// Convert the given X LOCATION (not pixel) to a position (in pixels) on the screen)
    /// </summary>
    /// <param name="column">board column</param>
    public int f_ConvertXLocationToXPosition(int column)
    {
        // Every row shares the same x, so row 0 is enough; this needs a board height of at least
        // one.
        return m_PositionMatrix[column, 0].x;
    }
    /// <summary>
    /// Convert the given position (in pixels) on the screen to the corresponding gem X (column) location on the board
    /// NOTE: this assumes the Y location does not change, we only convert the x.  If the Y matters we must use f_ConvertPositionToLocation 
    /// </summary>
    /// <returns>board column, or -1 if outside the board</returns>
    public int f_ConvertXPositionToXLocation(int iX)
    {
        int leftX = (int)m_BoardRect.x;
        if (iX >= leftX && iX < (leftX + (int)m_BoardRect.width))
        {
            int x = (iX - leftX) / m_GemSize.width;
            return x;
        }
        return -1;
    }

    #endregion conversions
}  // class
