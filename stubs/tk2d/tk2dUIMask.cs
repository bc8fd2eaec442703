// Stand-in for the 2D Toolkit UI mask: its size; Build has no mesh to make.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);

	public void Build()
	{
	}
}
