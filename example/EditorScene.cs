/*
 * Builds the tile editor scene: a camera and an RTTileManager with an 8 by 6 map of unit tiles
 * starting at the origin, whose spawnable is a block with three edge nodes. All fields are set
 * while the roots are inactive, and the scene root is switched on last.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The tile editor scene: a camera and RTTileManager with its block prefab (left, right and above edges).
/// </summary>
public static class EditorScene
{
	public static RTTileManager Build()
	{
		var root = new GameObject("EditorScene");
		root.SetActive(false);
		Add<Camera>("Main Camera", root.transform, 4, 3);
		RTTileManager manager = Add<RTTileManager>("RTTileManager", root.transform);
		manager.startPos = Vector2.zero;
		manager.tileSize = Vector2.one;
		manager.mapSize = new Vector2(8, 6);
		manager.tileSprite = new Sprite();
		manager.tileDefaultColor = Color.white;
		manager.tileHoverColor = Color.gray;

		var prefabs = new GameObject("Prefabs");
		// Left inactive for good, so the block stays a template and never runs as a live object.
		prefabs.SetActive(false);
		RTSpawnable block = Add<RTSpawnable>("Block", prefabs.transform);
		block.gameObject.AddComponent<SpriteRenderer>();
		block.surrondings.left = Node("EdgeLeft", block.transform, -0.5f, 0);
		block.surrondings.right = Node("EdgeRight", block.transform, 0.5f, 0);
		block.surrondings.above = Node("EdgeAbove", block.transform, 0, 0.5f);
		manager.spawnable = block;

		root.SetActive(true);
		return manager;
	}
}
