// Stand-in for the engine's media assets and players (Texture2D, Font, AudioClip, AudioSource, ParticleSystem):
// they keep what the code sets and play or draw nothing.
using System;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		int m_Width, m_Height;

		public Texture2D(int width, int height)
		{
			m_Width = width; m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, m_Pixels, colors.Length);
		}

		public void Apply() { }

		internal override Object CloneAsset()
		{
			var t = (Texture2D)base.CloneAsset();
			t.m_Pixels = (Color[])m_Pixels.Clone();
			return t;
		}
	}

	public class Font : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool m_Playing;

		// clips are blank (no length): a looping one plays on, any other is over at once
		public bool isPlaying { get { return m_Playing && loop && clip != null; } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
	}
}
