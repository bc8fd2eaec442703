// Stand-in for Thinkscroller's Parallax: Scroll adds to the layers' offset, which is kept as a plain value.
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller
{
	public static class Parallax
	{
		// Total scroll so far.
		public static Vector2 offset;

		public static void Scroll(float x, float y)
		{
			offset = new Vector2(offset.x + x, offset.y + y);
		}
	}
}
