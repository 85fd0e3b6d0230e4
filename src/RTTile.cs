/*
 * An editable grid tile. Hovering highlights it, dragging with the left mouse button spawns onto
 * it and dragging with the right removes from it through RTTileManager. Refresh shows or hides the
 * side pieces of the tile's spawned object from its neighbour flags.
 */
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]

public class RTTile : MonoBehaviour
{

    public SpriteRenderer sprite;
    public BoxCollider2D collider;

    public Color defaultColor, hoverColor;

    public int indexX;
    public int indexY;

    public RTSpawnable spawnable;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        collider = GetComponent<BoxCollider2D>();

    }

    void Start()
    {
        sprite.material.color = defaultColor;
        // Sorting order 20 draws the tile above lower-ordered sprites. The solid unit-sized
        // collider is what receives the mouse events.
        sprite.sortingOrder = 20;
        collider.size = Vector2.one;
        collider.isTrigger = false;
    }
    /// <summary>
    /// Each side piece is shown only when that neighbour flag is false, so pieces appear on open
    /// edges.
    /// </summary>
    public void Refresh(RTTileSurrondings sur)
    {
        if (!sur.below)
        {
        }

        if (spawnable != null)
        {
            spawnable.surrondings.left.SetActive(!sur.left);
            spawnable.surrondings.right.SetActive(!sur.right);
            spawnable.surrondings.above.SetActive(!sur.above);
        }
    }

    /// <summary>
    /// Clearing the reference makes later Refresh calls skip this tile.
    /// </summary>
    public void RemoveSpawnable()
    {
        if (spawnable != null)
        {
            Destroy(spawnable.gameObject);
            spawnable = null;
        }
    }

    void OnMouseEnter()
    {
        sprite.material.color = hoverColor;

        if (Input.touchCount > 1)
        {
			if (Input.touchCount == 1)
			{
				Singleton<RTTileManager>.Instance.SpawnOn(this);
			}
			else 
			{
				Singleton<RTTileManager>.Instance.RemoveOn(this);

			}
            return;
        }

        // Uses held buttons so dragging across tiles paints or erases each tile entered.
        if (Input.GetMouseButton(0))
        {
            Singleton<RTTileManager>.Instance.SpawnOn(this);
        }
        else if (Input.GetMouseButton(1))
        {
			Singleton<RTTileManager>.Instance.RemoveOn(this);
        }
    }
    void OnMouseOver()
    {
        if (Input.touchCount > 1)
        {
			if (Input.touchCount == 1)
			{
				Singleton<RTTileManager>.Instance.SpawnOn(this);
			}
			else 
			{
				Singleton<RTTileManager>.Instance.RemoveOn(this);

			}
            return;
        }

        // Uses ButtonDown so a click on the tile already under the cursor acts once rather than
        // every frame.
        if (Input.GetMouseButtonDown(0))
        {
			Singleton<RTTileManager>.Instance.SpawnOn(this);
        }
        else if (Input.GetMouseButtonDown(1))
        {
			Singleton<RTTileManager>.Instance.RemoveOn(this);
        }
    }

    void OnMouseExit()
    {
        sprite.material.color = defaultColor;
    }
}
