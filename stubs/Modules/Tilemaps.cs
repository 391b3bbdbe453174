// Stand-in for the Unity engine (not the real thing): tilemaps holding tiles by cell.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Behaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// A settable field here; in Unity, Tilemap.cellSize is read-only and taken from the parent
        /// Grid.
        /// </summary>
        public Vector3 cellSize = new Vector3(1, 1, 0);
        Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        BoundsInt bounds;

        // Grows with SetTile; CompressBounds shrinks it to the tiles present.
        public BoundsInt cellBounds => bounds;

        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
                return;
            }
            tiles[position] = tile;
            bounds = tiles.Count == 1 ? Cell(position) : Union(bounds, position);
        }

        public void CompressBounds()
        {
            bounds = new BoundsInt();
            bool first = true;
            foreach (var position in tiles.Keys)
            {
                bounds = first ? Cell(position) : Union(bounds, position);
                first = false;
            }
        }

        static BoundsInt Cell(Vector3Int p)
        {
            return new BoundsInt(p, new Vector3Int(1, 1, 1));
        }

        static BoundsInt Union(BoundsInt b, Vector3Int p)
        {
            var min = new Vector3Int(Mathf.Min(b.x, p.x), Mathf.Min(b.y, p.y), Mathf.Min(b.z, p.z));
            var max = new Vector3Int(Mathf.Max(b.max.x, p.x + 1), Mathf.Max(b.max.y, p.y + 1), Mathf.Max(b.max.z, p.z + 1));
            return new BoundsInt(min, max - min);
        }
    }
}
