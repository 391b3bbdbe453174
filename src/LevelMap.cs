/*
 * Builds a minimap texture with one pixel per cell of the main tilemap's compressed bounds. A
 * pixel gets BlockColor when any tilemap has a tile there and AirColor otherwise. A second
 * texture, filled with ShadowMapColor, covers the map. Update turns the Explorer position into a
 * cell and, when the cell changes, marks a ViewSpaceSize rectangle around it as revealed in
 * ShadowMapBoolMatrix. ApplyShadowMapCleaning later copies the revealed cells into the shadow
 * texture as transparent pixels. Tilemaps are looked up by tag when none is assigned.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class LevelMap : MonoBehaviour
{
    [Tooltip("É o tilemap do middle ground, ele dá as dimensões do mapa, enquanto a lista OtherTilemaps se funde no mapa gerado")]
    public Tilemap MainTilemap;
    [Tooltip("São os tilemaps adicionais, além do middle, eles podem ser os oneways por exemplo.")]
    public Tilemap[] OtherTilemaps;
    public Image MapImageUI;
    public Image ShadowOverMapUI;
    public Color AirColor, BlockColor, ShadowMapColor;
    public Transform Explorer;
    public Vector2Int ViewSpaceSize;
    public bool GenerateMap;

    [ReadOnlyInPlayMode]
    public Vector2Int CameraLastPosition;
    [ReadOnlyInPlayMode]
    public Vector2Int FirstTilemapCellPosition;
    [ReadOnlyInPlayMode]
    public Texture2D mapTexture, ShadowMapTexture;
    /// <summary>
    /// Indexed [x, y] in shadow-texture pixels and sized to match that texture; true marks a
    /// revealed cell.
    /// </summary>
    [ReadOnlyInPlayMode]
    public bool[,] ShadowMapBoolMatrix;
    bool mapAlreadyIsGenerated = false;

    void OnEnable()
    {
        // The tag lookup runs only when no main tilemap was assigned; without one the map disables
        // itself.
        if (MainTilemap == null)
        {
            GameObject MainGridGO = GameObject.FindGameObjectWithTag("MainGrid");
            if (MainGridGO != null)
            {
                MainTilemap = MainGridGO.GetComponent<Tilemap>();
            }

            GameObject[] other = GameObject.FindGameObjectsWithTag("Grids");
            if (other != null)
            {
                OtherTilemaps = new Tilemap[other.Length];
                for (int i = 0; i < OtherTilemaps.Length; i++)
                {
                    OtherTilemaps[i] = other[i].GetComponent<Tilemap>();
                }
            }

            if (MainTilemap == null)
            {
                Debug.Log("O MAPA NÃO FOI GERADO PORQUE NÃO FOI ENCONTRADO UM TILEMAP TAGUEADO COMO MainGrid. Tagueie o grid principal como ´MainGrid´ (middleGround) e os demais tile como `Grids`");
                gameObject.SetActive(false);
                return;
            }
        }

        // Generation happens once per component, so disabling and re-enabling keeps the revealed
        // cells.
        if (!mapAlreadyIsGenerated)
        {
            GenerateMapNow();
            ShadowMapBoolMatrix = new bool[ShadowMapTexture.width, ShadowMapTexture.height];
            mapAlreadyIsGenerated = true;
        }

        Explorer = GameManager.instance.Player.transform;
    }

    void Update()
    {
        if (MainTilemap == null)
            return;

        // World to cell: subtract the tilemap origin, divide by the cell size and floor. For
        // example, (5.5, -1.2) with origin 0 and cell size 1 gives (5, -2).
        Vector3 position = Explorer.position;
        position -= MainTilemap.transform.position;
        position.x /= MainTilemap.cellSize.x;
        position.y /= MainTilemap.cellSize.y;

        Vector2Int ExplorerPosition = new Vector2Int(
            Mathf.FloorToInt(position.x),
            Mathf.FloorToInt(position.y));

        if (ExplorerPosition != CameraLastPosition)
        {
            CameraLastPosition = ExplorerPosition;
            ClearShadowMapRealtime();
        }
    }

    /// <summary>
    /// Shifts the cell by the bounds origin into matrix indices, then marks the rectangle. Start is
    /// clamped at 0 and the end is computed from the clamped start, so near the left or bottom edge
    /// the window keeps its full size. For example, index 3 with width 10 gives 0 to 10. End is
    /// clamped to the matrix size.
    /// </summary>
    void ClearShadowMapRealtime()
    {
        Vector2Int CellPosition = CameraLastPosition;
        CellPosition.x -= FirstTilemapCellPosition.x;
        CellPosition.y -= FirstTilemapCellPosition.y;

        int xStart = Mathf.Clamp(CellPosition.x - (ViewSpaceSize.x / 2), 0, 999999);
        int xFinal = Mathf.Clamp(xStart + ViewSpaceSize.x, -99999, ShadowMapBoolMatrix.GetLength(0));
        int yStart = Mathf.Clamp(CellPosition.y - (ViewSpaceSize.y / 2), 0, 999999);
        int yFinal = Mathf.Clamp(yStart + ViewSpaceSize.y, -99999, ShadowMapBoolMatrix.GetLength(1));

        for (int y = yStart; y < yFinal; y++)
        {
            for (int x = xStart; x < xFinal; x++)
            {
                ShadowMapBoolMatrix[x, y] = true;
            }
        }
    }

    /// <summary>
    /// Writes every revealed cell each call, including cells cleared earlier, then uploads the
    /// texture once.
    /// </summary>
    public void ApplyShadowMapCleaning()
    {
        if (!mapAlreadyIsGenerated)
            return;

        // Default Color is all zero, so revealed pixels become fully transparent.
        Color ClearColor = new Color();

        int width = ShadowMapTexture.width;
        int heigth = ShadowMapTexture.height;

        for (int y = 0; y < heigth; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (ShadowMapBoolMatrix[x, y])
                {
                    ShadowMapTexture.SetPixel(x, y, ClearColor);
                }
            }
        }

        ShadowMapTexture.Apply();
    }

    void GenerateMapNow()
    {
        print("Map generated: " + MainTilemap.cellBounds);
        // Shrinks cellBounds to the cells that hold tiles; the print above logs the bounds before
        // shrinking.
        MainTilemap.CompressBounds();
        BoundsInt bounds = MainTilemap.cellBounds;

        FirstTilemapCellPosition = new Vector2Int(bounds.x, bounds.y);

        mapTexture = new Texture2D(bounds.size.x, bounds.size.y, TextureFormat.RGBA4444, false);
        mapTexture.filterMode = FilterMode.Point;
        for (int yy = 0; yy < bounds.size.y; yy++)
        {
            for (int xx = 0; xx < bounds.size.x; xx++)
            {
                bool isGround = false;
                // Only cells inside the main tilemap's bounds are checked, so tiles in other
                // tilemaps outside those bounds do not appear.
                if (MainTilemap.GetTile(new Vector3Int(xx + bounds.x, yy + bounds.y, 0)) != null)
                {
                    isGround = true;
                }
                else
                {
                    for (int i = 0; i < OtherTilemaps.Length; i++)
                    {
                        if (OtherTilemaps[i].GetTile(new Vector3Int(xx + bounds.x, yy + bounds.y, 0)) != null)
                        {
                            isGround = true;
                        }
                    }
                }

                Color PixelColor = isGround ? BlockColor : AirColor;

                mapTexture.SetPixel(xx, yy, PixelColor);
            }
        }

        mapTexture.Apply();
        // Bottom-left pivot and 100 pixels per unit.
        MapImageUI.sprite = Sprite.Create(mapTexture, new Rect(0.0f, 0.0f, mapTexture.width, mapTexture.height), Vector2.zero, 100.0f);

        ShadowMapTexture = new Texture2D(bounds.size.x, bounds.size.y, TextureFormat.RGBA4444, false);
        ShadowMapTexture.filterMode = FilterMode.Point;
        for (int yy = 0; yy < bounds.size.y; yy++)
        {
            for (int xx = 0; xx < bounds.size.x; xx++)
            {
                ShadowMapTexture.SetPixel(xx, yy, ShadowMapColor);
            }
        }
        ShadowMapTexture.Apply();
        ShadowOverMapUI.sprite = Sprite.Create(ShadowMapTexture, new Rect(0.0f, 0.0f, ShadowMapTexture.width, ShadowMapTexture.height), Vector2.zero, 100.0f);
    }

    /// <summary>
    /// Editor hook: ticking GenerateMap while selected rebuilds the map once under PerformanceTest,
    /// then unticks it.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (!GenerateMap)
            return;

        GenerateMap = false;
        PerformanceTest.TestMethod(GenerateMapNow);
    }
}
