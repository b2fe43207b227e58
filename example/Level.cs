// The host's part, as the game's scene would hold it: builds the level from blank placeholder prefabs
// (meshes of a known size, nothing drawn), starts it, plays frames and prints what came out.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
	public const int GroundLayer = 8, WormLayer = 10, BlockLayer = 12;

	public static CityGenerator city;
	public static BookWormGenerator bookworms;
	public static LevelController levelController;
	public static FlyingController book;

	static void Main()
	{
		Build();
		Host.PlayFrame();
		// Once the city stands, the bookworms are scattered as the editor's menu would.
		bookworms.Generate();
		// The player holds forward and lift.
		Input.SetAxis("Vertical", 1);
		Input.SetButton("Jump", true);
		for (int i = 0; i < 120; i++)
		{
			Host.PlayFrame();
		}
		Console.WriteLine($"blocks: {city.transform.childCount}");
		Console.WriteLine($"books: {Count<BookRandomizer>(city.transform)}");
		Console.WriteLine($"bookworms: {bookworms.bookworms.Count}, noisy: {bookworms.noiseMakerCount}");
		Console.WriteLine($"instruction: {levelController.instructionText.text.Replace('\n', ' ')}");
		Console.WriteLine($"book position: {book.transform.position}");
	}

	static int Count<T>(Transform t) => (t.GetComponent<T>() != null ? 1 : 0) + Enumerable.Range(0, t.childCount).Sum(i => Count<T>(t.GetChild(i)));

	public static void Build()
	{
		Ground(new Vector3(400, 1, 400), 0);
		city = City();

		bookworms = new GameObject("bookworms").AddComponent<BookWormGenerator>();
		bookworms.bookwormPrefabs = new[] { Worm() };
		bookworms.bookwormCount = 30;
		bookworms.maxTries = 20;
		bookworms.extents = 150;
		bookworms.maxHeight = 100;
		bookworms.buildingGroundLayerMask = city.buildingGroundLayerMask;

		levelController = new GameObject("canvas", typeof(Canvas)).AddComponent<LevelController>();
		levelController.instructionText = new GameObject("instruction", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		levelController.controlsText = new GameObject("controls", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		levelController.controlsText.text = "Arrows to fly, space to rise";

		var texter = new GameObject("texter").AddComponent<Texter>();
		var bubble = Host.Prefab("speech bubble");
		bubble.AddComponent<Text>();
		texter.textPrefab = bubble.AddComponent<FollowText>();

		var player = new GameObject("player book");
		player.transform.position = new Vector3(0, 1, -160);
		book = player.AddComponent<FlyingController>();
		book.rb = player.AddComponent<Rigidbody>();
		book.bookAnimator = player.AddComponent<Animator>();
		book.groundMask = city.buildingGroundLayerMask;
		player.AddComponent<Speaker>().speechOrigin = player.transform;
		var talon = new GameObject("talon", typeof(BoxCollider), typeof(Animator));
		talon.transform.SetParent(player.transform, false);
		talon.transform.localPosition = Vector3.down;
		talon.GetComponent<BoxCollider>().isTrigger = true;
		book.talon = talon.AddComponent<TalonGrasper>();
		book.talon.anim = talon.GetComponent<Animator>();

		var rig = new GameObject("camera rig").AddComponent<FollowCam>();
		rig.target = player.transform;
		rig.zoomInOffset = new Vector3(0, 3, -8);
		rig.zoomOutOffset = new Vector3(0, 6, -16);
		rig.obstructedOffset = new Vector3(0, 2, -4);
		rig.zoomOutAngle = new Vector3(15, 0, 0);
		new GameObject("camera", typeof(Camera), typeof(ScreenShake)).transform.SetParent(rig.transform, false);

		var box = new GameObject("drop-off box", typeof(BoxCollider));
		box.transform.position = new Vector3(10, 1, -160);
		box.GetComponent<BoxCollider>().size = new Vector3(4, 2, 4);
		box.GetComponent<BoxCollider>().isTrigger = true;
		box.AddComponent<SilenceBoxSucker>().target = box.transform;
	}

	/// <summary>
	/// Ground on its layer: a box of that size whose top is at that height.
	/// </summary>
	public static void Ground(Vector3 size, float top)
	{
		var ground = new GameObject("ground", typeof(BoxCollider));
		ground.layer = GroundLayer;
		ground.GetComponent<BoxCollider>().size = size;
		ground.GetComponent<BoxCollider>().center = new Vector3(0, top - size.y * 0.5f, 0);
	}

	/// <summary>
	/// A city of shelf blocks on the ground, generated at its Start.
	/// </summary>
	public static CityGenerator City()
	{
		var city = new GameObject("city").AddComponent<CityGenerator>();
		city.blockPrefab = Block(new Vector3(0.2f, 1, 1), new Vector3(1, 0.2f, 1));
		city.buildingLayerMask = 1 << BlockLayer;
		city.buildingGroundLayerMask = 1 << GroundLayer | 1 << BlockLayer;
		city.generateOnStart = true;
		return city;
	}

	/// <summary>
	/// A blank piece: a renderer and a mesh of that size.
	/// </summary>
	public static GameObject Piece(string name, Vector3 size)
	{
		var go = Host.Prefab(name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
		return go;
	}

	public static BookRandomizer Book()
	{
		var book = Piece("book", new Vector3(0.2f, 1, 0.8f)).AddComponent<BookRandomizer>();
		book.myMeshFilter = book.GetComponent<MeshFilter>();
		book.myMeshRenderer = book.GetComponent<MeshRenderer>();
		book.randomizeSize = true;
		book.randomizeShader = true;
		return book;
	}

	/// <summary>
	/// A shelf block: side panels and boards of those mesh sizes, a row of books, a collider and a stacker.
	/// </summary>
	public static SingleShelfGenerator Block(Vector3 verticalSize, Vector3 horizontalSize)
	{
		var row = Host.Prefab("book row").AddComponent<BookShelf>();
		row.bookPrefabs = new[] { Book() };
		row.minBookSize = new Vector3(0.15f, 1.2f, 0.8f);
		row.maxBookSize = new Vector3(0.4f, 1.9f, 1.1f);
		var go = Host.Prefab("shelf block");
		go.layer = BlockLayer;
		var block = go.AddComponent<SingleShelfGenerator>();
		block.boxCollider = go.AddComponent<BoxCollider>();
		go.AddComponent<Stacker>();
		block.verticalShelfPrefab = Piece("side panel", verticalSize).transform;
		block.horizontalShelfPrefab = Piece("board", horizontalSize).transform;
		block.bookShelfPrefab = row;
		return block;
	}

	public static Transform Worm()
	{
		var go = Host.Prefab("bookworm");
		go.layer = WormLayer;
		var worm = go.AddComponent<Bookworm>();
		worm.rb = go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		go.AddComponent<BookwormRandomizer>().skinnedMeshRenderer = go.AddComponent<SkinnedMeshRenderer>();
		worm.noiseMaker = new GameObject("noise maker");
		worm.noiseMaker.transform.SetParent(go.transform, false);
		worm.noiseMaker.SetActive(false);
		return go.transform;
	}
}
