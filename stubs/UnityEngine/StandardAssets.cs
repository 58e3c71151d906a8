// Stand-in for the engine's standard assets that the scripts name (not part of the game): smooth
// noise, and the camera effects as components that render nothing.
using System;

public class Perlin
{
	readonly int[] perm = new int[512];

	public Perlin()
	{
		System.Random r = new System.Random(1);
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	/// <summary>Gradient noise in about -1..1 that changes smoothly with x.</summary>
	public float Noise(float x)
	{
		int i = (int)Math.Floor(x);
		float f = x - i;
		float g0 = Grad(perm[i & 255], f), g1 = Grad(perm[(i + 1) & 255], f - 1f);
		float u = f * f * f * (f * (f * 6f - 15f) + 10f);
		return 2f * (g0 + u * (g1 - g0));
	}

	static float Grad(int hash, float d) => (hash & 1) == 0 ? d : -d;
}

public static class SmoothRandom
{
	static readonly Perlin noise = new Perlin();

	static float Fractal(float x)
	{
		float sum = 0f, amp = 1f, freq = 1f;
		for (int o = 0; o < 3; o++) { sum += noise.Noise(x * freq) * amp; amp *= 0.5f; freq *= 2f; }
		return sum / 1.75f;
	}

	/// <summary>A point of smooth noise that moves on with time, each axis in about -1..1.</summary>
	public static UnityEngine.Vector3 GetVector3(float speed)
	{
		float t = UnityEngine.Time.time * speed;
		return new UnityEngine.Vector3(Fractal(t), Fractal(t + 31.7f), Fractal(t + 73.1f));
	}
}

public class BlurEffect : UnityEngine.MonoBehaviour
{
	public int iterations = 3;
	public float blurSpread = 0.6f;
}

public class DepthOfFieldEffect : UnityEngine.MonoBehaviour
{
	public float focalDistance = 5f, focalRange = 10f;
}
