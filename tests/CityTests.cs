using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1 to 4: the city, a shelf block, books on a shelf and a book's look.
/// </summary>
public class CityTests : SceneTest
{
	static CityGenerator City(bool shouldStack, float maxExtent)
	{
		Level.Ground(new Vector3(400, 1, 400), 0);
		var city = Level.City();
		city.shouldStack = shouldStack;
		city.maxExtent = maxExtent;
		city.maxStackHeight = 40;
		Host.PlayFrame();
		return city;
	}

	static SingleShelfGenerator[] Blocks(CityGenerator city) => Enumerable.Range(0, city.transform.childCount).Select(i => city.transform.GetChild(i).GetComponent<SingleShelfGenerator>()).ToArray();

	[Fact]
	public void StackingCityPutsEachBlockOnTheGroundOrOnTopOfAStack()
	{
		var blocks = Blocks(City(true, 15));

		Assert.InRange(blocks.Length, 2, 20);
		var stacked = blocks.Where(b => b.transform.position.y > 0.01f).ToArray();
		Assert.NotEmpty(stacked);
		foreach (var block in stacked)
		{
			var below = blocks.Single(b => b.GetComponent<Stacker>().next == block.GetComponent<Stacker>());
			Assert.Equal(below.GetComponent<Stacker>().stackCount + 1, block.GetComponent<Stacker>().stackCount);
			Assert.InRange(block.transform.position.y - below.transform.TransformPoint(Vector3.up * below.floorHeight * below.floors).y, -1, 1);
		}
		Assert.All(blocks, b => Assert.True(b.transform.position.y < 40));
	}

	[Fact]
	public void CityWithoutStackingLeavesMarginBetweenBlocksAndResetRemovesThem()
	{
		var city = City(false, 60);
		var blocks = Blocks(city);

		Assert.InRange(blocks.Length, 2, 20);
		foreach (var block in blocks)
		{
			Assert.Equal(-0.1f, block.transform.position.y, 3);
			var box = block.boxCollider;
			box.enabled = false;
			Assert.False(Physics.CheckBox(block.transform.TransformPoint(box.center), box.size * 0.5f + Vector3.one * 2, block.transform.rotation, city.buildingLayerMask));
			box.enabled = true;
		}

		city.Reset();
		Assert.Equal(0, city.transform.childCount);
	}

	[Fact]
	public void ShelfBlockIsBuiltFromItsPiecesAndRebuiltBySecondGenerate()
	{
		var block = Object.Instantiate(Level.Block(new Vector3(0.2f, 2, 1), new Vector3(1, 0.2f, 0.5f)));
		block.shelfLength = 6;
		block.shelfDepth = 2;
		block.floors = 3;
		block.floorHeight = 2;

		block.Generate();
		block.Generate();

		var t = block.transform;
		Assert.Equal(7, t.childCount);
		Assert.Equal(-2.9f, t.GetChild(0).localPosition.x, 4);
		Assert.Equal(2.9f, t.GetChild(1).localPosition.x, 4);
		for (int i = 0; i < 3; i++)
		{
			var board = t.GetChild(2 + i);
			Assert.Equal(i * 2f, board.localPosition.y, 4);
			Assert.Equal(2, board.childCount);
			var rows = new[] { board.GetChild(0), board.GetChild(1) };
			Assert.Equal(-1f, Vector3.Dot(rows[0].forward, rows[1].forward), 4);
			Assert.All(rows, r => Near(new Vector3(5.6f, 2, 1), r.GetComponent<BookShelf>().shelfSize));
		}
		Assert.Equal(5.8f, t.GetChild(5).localPosition.y, 4);
		Assert.Equal(0, t.GetChild(5).childCount);
		// The back panel spans the length between the side panels.
		Assert.Equal(5.6f, t.GetChild(6).localScale.z, 4);
		Near(new Vector3(6, 6, 2), block.boxCollider.size);
		Near(new Vector3(0, 3, 0), block.boxCollider.center);
	}

	static BookShelf Shelf(float length)
	{
		var shelf = Object.Instantiate(Level.Block(Vector3.one, Vector3.one).bookShelfPrefab);
		shelf.shelfSize = new Vector3(length, 2, 1);
		shelf.GenerateBooks();
		return shelf;
	}

	[Fact]
	public void BooksFillTheShelfLeftToRightStretchedToItsEnd()
	{
		var shelf = Shelf(5);

		var books = Enumerable.Range(0, shelf.transform.childCount).Select(i => shelf.transform.GetChild(i).GetComponent<BookRandomizer>()).ToArray();
		Assert.NotEmpty(books);
		// Every book is stretched by the one rate that takes the last advance to the shelf's end.
		float rate = books[0].transform.localScale.x * 0.2f / books[0].randSize.x;
		Assert.InRange(rate, 1.00001f, 5f / (5f - shelf.maxBookSize.x));
		for (int i = 0; i < books.Length; i++)
		{
			var b = books[i];
			Assert.False(b.shouldRandomizeOnStart);
			Assert.Equal(rate, b.transform.localScale.x * 0.2f / b.randSize.x, 3);
			Assert.InRange(b.randSize.x, shelf.minBookSize.x, shelf.maxBookSize.x);
			Assert.InRange(b.randSize.y, shelf.minBookSize.y, shelf.maxBookSize.y);
			Assert.Equal(b.randSize.y * 0.5f, b.transform.localPosition.y, 4);
			Assert.InRange(b.transform.localPosition.x - b.randSize.x * rate * 0.5f, -1e-4f, 5);
			if (i > 0)
			{
				Assert.True(b.transform.localPosition.x > books[i - 1].transform.localPosition.x);
			}
		}

		shelf.Reset();
		Assert.Equal(0, shelf.transform.childCount);
	}

	[Fact]
	public void ShelfTooShortForAnyBookGetsNone()
	{
		Assert.Equal(0, Shelf(0.1f).transform.childCount);
	}

	[Fact]
	public void BookTakesItsSizeAndColoursAndPushesThemOnce()
	{
		var book = Object.Instantiate(Level.Book());
		book.minSize = new Vector3(0.1f, 1, 0.5f);
		book.maxSize = new Vector3(0.3f, 2, 0.7f);

		Host.PlayFrame();
		book.color = Color.white;
		book.ApplyPropertyBlock();

		Assert.InRange(book.randSize.y, 1, 2);
		Near(Vector3.Scale(book.randSize, new Vector3(5, 1, 1.25f)), book.transform.localScale);
		InHSV(book.insideColor, 0, 52 / 255f, 0, 0.3f, 0.3f, 0.8f);
		Assert.InRange(book.noiseOffset, 0, 1000);
		var block = new MaterialPropertyBlock();
		book.myMeshRenderer.GetPropertyBlock(block);
		Assert.NotEqual(Color.white, block.GetColor("_Color"));
		Assert.Equal(book.insideColor, block.GetColor("_InsideColor"));
		Assert.Equal(book.noiseOffset, block.GetFloat("_NoiseOffset"));
	}

	[Fact]
	public void PreGeneratedBookPushesItsSavedColoursAtStart()
	{
		var prefab = Level.Book();
		prefab.shouldRandomizeOnStart = false;
		prefab.color = new Color(0.1f, 0.2f, 0.3f);
		var book = Object.Instantiate(prefab);

		Host.PlayFrame();

		var block = new MaterialPropertyBlock();
		book.myMeshRenderer.GetPropertyBlock(block);
		Assert.Equal(prefab.color, block.GetColor("_Color"));
		Assert.Equal(Vector3.one, book.transform.localScale);
	}
}
