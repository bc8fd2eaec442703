/*
 * Holds references assigned in the Inspector for building a level: tile GameObjects named by their
 * placement, a tiled background, parallax layers and two decoration lists. It has no methods, so
 * it only stores these for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjects : MonoBehaviour {

	public GameObject tileCenter;
	public GameObject tileDoor;
	
	public GameObject tileDown;
	public GameObject tileDownAlone;
	
	public GameObject tileHorisAlone;
	
	public GameObject tileLeft;
	public GameObject tileLeftAlone;
	public GameObject tileLeftDown;
	public GameObject tileLeftDownSpaced;
	public GameObject tileLeftUp;
	public GameObject tileLeftUpSpaced;
	
	public GameObject tileRight;
	public GameObject tileRightAlone;
	public GameObject tileRightDown;
	public GameObject tileRightDownSpaced;
	public GameObject tileRightUp;
	public GameObject tileRightUpSpaced;
	
	public GameObject tileUp;
	public GameObject tileUpAlone;
	
	public GameObject tileVertAlone;
	
	public GameObject tiledBackground;
	
	public GameObject parallaxLayers;
	
	/// <summary>
	/// Two lists, one for general and one for ceiling decorations; nothing here checks their
	/// length.
	/// </summary>
	public List<GameObject> decorations;
	public List<GameObject> ceilingDecorations;
}
