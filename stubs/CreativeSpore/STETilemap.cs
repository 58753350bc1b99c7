// Stand-in for CreativeSpore's SuperTilemapEditor STETilemap: a tilemap component holding its width in tiles.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class STETilemap : MonoBehaviour
    {
        public int GridWidth { get; set; }
    }
}
