using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 5 to 9: scattering bookworms, their colours, keeping them upright, the talon and the drop-off box.
/// </summary>
public class BookwormTests : SceneTest
{
	static LevelController Controller()
	{
		var level = new GameObject("level").AddComponent<LevelController>();
		level.instructionText = new GameObject("instruction").AddComponent<Text>();
		level.controlsText = new GameObject("controls").AddComponent<Text>();
		return level;
	}

	static BookWormGenerator Generator(float groundHeight)
	{
		Level.Ground(new Vector3(100, groundHeight, 100), groundHeight);
		var generator = new GameObject("bookworms").AddComponent<BookWormGenerator>();
		generator.bookwormPrefabs = new[] { Level.Worm() };
		generator.extents = 40;
		generator.maxHeight = 50;
		generator.maxTries = 10;
		generator.bookwormCount = 6;
		generator.startNoisyWormsCount = 2;
		generator.buildingGroundLayerMask = 1 << Level.GroundLayer;
		return generator;
	}

	[Fact]
	public void BookwormsStandWhereTheRayHitTheFirstAreNoisyAndTheNoisyAreRecounted()
	{
		var level = Controller();
		var generator = Generator(2);

		generator.Generate();
		Host.PlayFrame();

		Assert.Equal(6, generator.bookworms.Count);
		for (int i = 0; i < 6; i++)
		{
			var worm = generator.bookworms[i];
			Assert.Equal(2f, worm.transform.position.y, 3);
			Assert.Equal(i < 2, worm.noiseMaking);
			Assert.Equal(i < 2, worm.noiseMaker.activeSelf);
		}
		Assert.StartsWith("Look for the faint ripples", level.instructionText.text);
		Assert.Equal(2, generator.noiseMakerCount);

		generator.bookworms[0].noiseMaking = false;
		Host.PlayFrame();
		Assert.Equal(2, generator.noiseMakerCount);
		Play(16);
		Assert.Equal(1, generator.noiseMakerCount);

		generator.Reset();
		Assert.Equal(0, generator.transform.childCount);
	}

	[Fact]
	public void SpotInsideGeometryIsRefused()
	{
		Controller();
		var generator = Generator(60);

		generator.Generate();

		Assert.Empty(generator.bookworms);
	}

	[Fact]
	public void EachBookwormColoursItsOwnMaterial()
	{
		var prefab = Level.Worm();
		var shared = new Material(null);
		prefab.GetComponent<SkinnedMeshRenderer>().sharedMaterial = shared;
		var worms = new[] { Object.Instantiate(prefab), Object.Instantiate(prefab) };

		Host.PlayFrame();

		var materials = new[] { worms[0].GetComponent<SkinnedMeshRenderer>().sharedMaterial, worms[1].GetComponent<SkinnedMeshRenderer>().sharedMaterial };
		Assert.NotSame(shared, materials[0]);
		Assert.NotSame(materials[0], materials[1]);
		InHSV(materials[0].GetColor("_Color"), 0, 1, 0, 0.25f, 1, 1);
		InHSV(materials[0].GetColor("_EmissionColor"), 0, 1, 0.5f, 1, 1, 1);
		InHSV(materials[0].GetColor("_Tint1r"), 0, 1, 0.2f, 1, 0.5f, 1);
		InHSV(materials[0].GetColor("_Tint1g"), 0, 1, 0.2f, 1, 0.5f, 1);
		InHSV(materials[0].GetColor("_Tint2r"), 0, 1, 0, 1, 0.25f, 1);
	}

	static TalonGrasper Talon()
	{
		var talon = new GameObject("talon", typeof(BoxCollider), typeof(Animator), typeof(Rigidbody));
		talon.GetComponent<BoxCollider>().isTrigger = true;
		talon.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		talon.GetComponent<Rigidbody>().isKinematic = true;
		var grasper = talon.AddComponent<TalonGrasper>();
		grasper.anim = talon.GetComponent<Animator>();
		return grasper;
	}

	static Bookworm Worm(Vector3 position) => Object.Instantiate(Level.Worm(), position, Quaternion.Euler(0, 0, 0), null).GetComponent<Bookworm>();

	[Fact]
	public void FreeBookwormEasesLevelAndAHeldOneSwings()
	{
		var worm = Worm(Vector3.zero);
		worm.transform.rotation = Quaternion.Euler(40, 30, 0);

		Play(120);
		Assert.Equal(0f, worm.transform.forward.y, 2);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, worm.rb.constraints);

		var talon = Talon();
		talon.transform.position = new Vector3(10, 0, 0);
		worm.StartGrab(talon);
		Host.PlayFrame();
		Assert.Equal(RigidbodyConstraints.None, worm.rb.constraints);

		worm.EndGrab();
		Host.PlayFrame();
		Assert.Equal(RigidbodyConstraints.FreezeRotation, worm.rb.constraints);
	}

	[Fact]
	public void TalonHoldsOneBookwormAtATimeAndThrowsItOnLetGo()
	{
		var level = Controller();
		var talon = Talon();
		var worm = Worm(new Vector3(0.5f, -0.5f, 0));
		var other = Worm(new Vector3(-0.5f, -0.5f, 0));

		Host.PlayFrame();

		Assert.Equal(15, worm.gameObject.layer);
		Assert.Same(talon.transform, worm.transform.parent);
		Assert.True(worm.rb.isKinematic);
		Assert.True(worm.noiseMaking && worm.noiseMaker.activeSelf);
		Assert.Same(talon, worm.talon);
		Assert.Equal(10, other.gameObject.layer);
		Assert.Null(other.talon);
		Assert.StartsWith("Drop this bookworm", level.instructionText.text);
		Assert.False(level.controlsText.enabled);

		talon.GetComponent<Rigidbody>().isKinematic = false;
		talon.GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 0);
		Play(120);
		Near(talon.grabbedLocalOffset, worm.transform.localPosition);
		Assert.InRange(talon.anim.GetFloat("claws"), 0.9f, 1f);
		Assert.Null(other.talon);

		talon.LetGo();
		Assert.Null(worm.transform.parent);
		Assert.False(worm.rb.isKinematic);
		Near(new Vector3(1, -4.8f, 0), worm.rb.velocity);
		Play(64);
		Assert.Equal(15, worm.gameObject.layer);
		Play(65);
		Assert.Equal(10, worm.gameObject.layer);
	}

	static void Box(Vector3 target)
	{
		var box = new GameObject("drop-off box", typeof(BoxCollider));
		box.GetComponent<BoxCollider>().isTrigger = true;
		box.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		box.AddComponent<SilenceBoxSucker>().target = new GameObject("target").transform;
		box.GetComponent<SilenceBoxSucker>().target.position = target;
	}

	[Fact]
	public void DropOffBoxLetsGoPullsAndSilencesABookwormCountedOnce()
	{
		var level = Controller();
		var talon = Talon();
		var worm = Worm(new Vector3(0.5f, -0.5f, 0));
		Host.PlayFrame();

		Box(new Vector3(0, -20, 0));
		Play(3);

		Assert.Null(worm.talon);
		Assert.False(talon.talonFilled);
		Assert.True(worm.rb.velocity.y < 0);
		Assert.False(worm.noiseMaking || worm.noiseMaker.activeSelf);
		Assert.False(worm.enabled);
		Assert.Equal(1, level.bookwormsSilenced);
	}

	[Fact]
	public void ColliderOnTheBookwormLayerWithoutABookwormIsLeftAlone()
	{
		var level = Controller();
		var stray = new GameObject("stray", typeof(BoxCollider), typeof(Rigidbody));
		stray.layer = Level.WormLayer;
		Box(new Vector3(0, -20, 0));

		Play(3);

		Assert.Equal(Vector3.zero, stray.GetComponent<Rigidbody>().velocity);
		Assert.Equal(0, level.bookwormsSilenced);
	}
}
