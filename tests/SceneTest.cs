using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene of the engine's stand-in.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.NewScene();
	}

	protected static void Play(int frames, float deltaTime = 1f / 64)
	{
		for (int i = 0; i < frames; i++)
		{
			Host.PlayFrame(deltaTime);
		}
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
	}

	static float Hue(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = System.MathF.Min(c.r, System.MathF.Min(c.g, c.b)), d = max - min;
		float h = d == 0 ? 0 : max == c.r ? (c.g - c.b) / d : max == c.g ? 2 + (c.b - c.r) / d : 4 + (c.r - c.g) / d;
		return (h / 6 + 1) % 1;
	}

	/// <summary>
	/// Asserts that c lies within the hue, saturation and value ranges.
	/// </summary>
	protected static void InHSV(Color c, float h0, float h1, float s0, float s1, float v0, float v1)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = System.MathF.Min(c.r, System.MathF.Min(c.g, c.b));
		Assert.InRange(max, v0 - 1e-4f, v1 + 1e-4f);
		Assert.InRange(max == 0 ? 0 : (max - min) / max, s0 - 1e-4f, s1 + 1e-4f);
		if (max > min + 1e-3f)
		{
			Assert.InRange(Hue(c), h0 - 1e-3f, h1 + 1e-3f);
		}
	}
}
