// Stand-in for the Unity engine's Texture2D: size and format only, no pixels.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 }

	public class Texture2D : Object
	{
		public int width;
		public int height;
		public TextureFormat format;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		// Reading the screen has no pixels to copy here.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}
}
