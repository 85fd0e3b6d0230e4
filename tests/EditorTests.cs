/*
 * Drives the block editor by pointer, one frame per change, checking that placing and erasing
 * blocks toggles neighbours' edge pieces, which tiles accept a block, and that a save reloads into
 * a fresh editor on the same data folder.
 */
using UnityEngine;
using Xunit;

public class EditorTests
{
	static RTTileManager Editor(string data)
	{
		EngineLoop.Reset(data);
		RTTileManager m = EditorScene.Build();
		Host.Frames(1);
		return m;
	}

	static void Pointer(float x, float y, int buttons)
	{
		Input.SetPointer(new Vector2(x, y), buttons);
		Host.Frames(1);
	}

	[Fact]
	public void BlocksArePlacedRemovedSavedAndLoaded()
	{
		string data = Kit.NewData();
		RTTileManager m = Editor(data);
		Pointer(0, 0, 1);
		Pointer(1, 0, 1);
		Pointer(1, 1, 1);
		Pointer(1, 1, 0);
		RTSpawnable.Surrondings left = m.tiles[0][0].spawnable.surrondings;
		Assert.False(left.right.activeSelf);
		Assert.True(left.left.activeSelf && left.above.activeSelf);
		Assert.False(m.tiles[1][0].spawnable.surrondings.above.activeSelf);

		// Button 2 erases the block under the pointer at tiles[1][0], so the right edge of
		// tiles[0][0] shows again.
		Pointer(1, 0, 2);
		Assert.Null(m.tiles[1][0].spawnable);
		Assert.True(left.right.activeSelf);
		Pointer(1, 0, 0);

		Assert.True(m.CanExist(m.tiles[3][0]));
		Assert.False(m.CanExist(m.tiles[3][1]));
		Assert.True(m.CanExist(m.tiles[0][1]));

		m.Save();
		RTTileManager loaded = Editor(data);
		Assert.NotNull(loaded.tiles[0][0].spawnable);
		Assert.Null(loaded.tiles[1][0].spawnable);
		Assert.NotNull(loaded.tiles[1][1].spawnable);
	}
}
