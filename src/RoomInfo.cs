/*
 * Inspector references for a room's four entries, area, spawn and door points and fog; no logic.
 */
using UnityEngine;

public class RoomInfo : MonoBehaviour {

	public GameObject entryLeft;
	public GameObject entryRight;
	public GameObject entryUp;
	public GameObject entryDown;
	public GameObject roomArea;
	public GameObject spawnPoint;
	public GameObject doorPoint;
	public GameObject hiddenRoomFog;


}
