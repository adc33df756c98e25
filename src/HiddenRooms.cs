/*
 * Hides the tiles of the Hidden-tagged tilemap that lie under this object's box collider. Each
 * Trigger call toggles those tiles between visible and invisible, and TriggerHiddenRoom makes that
 * call when the player enters.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class HiddenRooms : MonoBehaviour
{
    BoundsInt area;
    Tilemap tmap;
    BoxCollider2D box;
    Grid grid;
    bool show;
    private void Awake()
    {
        tmap = GameObject.FindGameObjectWithTag("Hidden").GetComponent<Tilemap>();
        grid = GameObject.FindGameObjectWithTag("Hidden").GetComponentInParent<Grid>();
        box = GetComponent<BoxCollider2D>();
        Vector3Int firstArea = grid.WorldToCell(box.bounds.min - GameObject.FindGameObjectWithTag("Hidden").transform.position);
        // WorldToCell of a size gives depth 0, and a BoundsInt with no depth contains no
        // positions, so z is set to 1. For example, a 3-by-2 box becomes size (3, 2, 1).
        Vector3Int sizeOfArea = grid.WorldToCell(box.bounds.size) + new Vector3Int(0, 0, 1);

        area = new BoundsInt(firstArea, sizeOfArea);

        foreach (var pos in area.allPositionsWithin)
        {
            // Clearing the tile flags removes the color lock, without which SetColor has no
            // effect. Alpha 0 makes the tile invisible.
            tmap.SetTileFlags(pos, TileFlags.None);
            tmap.SetColor(pos, new Color(255, 255, 255, 0));
        }
    }

    public void Trigger()
    {
        ChangeState();
        HiddenRoom();
    }

    void ChangeState()
    {
        if (show)
        {
            show = false;
            return;
        }
        show = true;
    }

    void HiddenRoom()
    {
        if (show)
        {
            foreach (var pos in area.allPositionsWithin)
            {
                tmap.SetTileFlags(pos, TileFlags.None);
                tmap.SetColor(pos, new Color(255, 255, 255, 255));
            }
        }
        else
        {
            foreach (var pos in area.allPositionsWithin)
            {
                tmap.SetTileFlags(pos, TileFlags.None);
                tmap.SetColor(pos, new Color(255, 255, 255, 0));
            }
        }
    }
}
