/*
 * Builds a procedural level through chained coroutines. BuildLevel picks a tier and tileset from
 * the stage number and docks a chain of main rooms side by side. CreateSecondaryRooms then docks
 * extra rooms onto main rooms, walking back from the last, and CreateHiddenRooms docks at most one
 * hidden room onto a secondary room. GenerateTiles walls unused doorways, swaps placeholder
 * terrain for tileset tiles and opens the hidden doorway, and SpawnPlayerAndEnemies turns tagged
 * markers into the player, obstacles, enemies and props. The stages share the room lists,
 * levelObjectNumber and hiddenRoomEntry, so each must finish before the next reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BuildLevel is an iterator, so it only runs when started as a coroutine; calling it directly
/// builds nothing.
/// </summary>
public class LevelBuilder : MonoBehaviour
{
	/// <summary>
	/// Pool for ordinary rooms. BuildLevel appends the tier's room list to whatever the inspector
	/// put here, or replaces it with testRoomPrefabs, and both BuildLevel and CreateSecondaryRooms
	/// draw from the result.
	/// </summary>
	public List<GameObject> roomPrefabs;
	public List<GameObject> testRoomPrefabs;
	public List<GameObject> easyRoomPrefabs;
	public List<GameObject> normalRoomPrefabs;
	public List<GameObject> hardRoomPrefabs;
	/// <summary>
	/// Read only from stage 20 on, when it is appended to roomPrefabs.
	/// </summary>
	public List<GameObject> allRoomPrefabs;
	public List<GameObject> startRoomPrefabs;
	/// <summary>
	/// Used as set in the inspector in the lowest tier; every higher tier clears it and refills it
	/// from that tier's enemy list.
	/// </summary>
	public List<GameObject> enemyPrefabs;
	public List<GameObject> hardEnemyPrefabs;
	public List<GameObject> nightmareEnemyPrefabs;
	public List<GameObject> ultraNightmareEnemyPrefabs;
	public List<GameObject> hardBossEnemyPrefabs;
	public List<GameObject> nightmareBossEnemyPrefabs;
	public List<GameObject> ultraNightmaredBossEnemyPrefabs;
	
	/// <summary>
	/// Active obstacle pools read by SpawnPlayerAndEnemies. From the second tier on, BuildLevel
	/// points these five fields at the easy or hard lists, so they then refer to those same list
	/// objects.
	/// </summary>
	public List<GameObject> obstaclesPrefabs;
	public List<GameObject> obstaclesEasyPrefabs;
	public List<GameObject> obstaclesHardPrefabs;
	public List<GameObject> movableObstaclesPrefabs;
	public List<GameObject> movableHorizontalObstaclesPrefabs;
	public List<GameObject> movableVerticalObstaclesPrefabs;
	public List<GameObject> movableStickedObstaclesPrefabs;
	public List<GameObject> movableEasyObstaclesPrefabs;
	public List<GameObject> movableEasyHorizontalObstaclesPrefabs;
	public List<GameObject> movableEasyVerticalObstaclesPrefabs;
	public List<GameObject> movableEasyStickedObstaclesPrefabs;
	public List<GameObject> movableHardObstaclesPrefabs;
	public List<GameObject> movableHardHorizontalObstaclesPrefabs;
	public List<GameObject> movableHardVerticalObstaclesPrefabs;
	public List<GameObject> movableHardStickedObstaclesPrefabs;
	
	public List<GameObject> hiddenRoomPrefabs;
	/// <summary>
	/// Indexed 0, 1 and 2 by CreateSecondaryRooms for the first three boss stages, so it needs
	/// three entries if those stages are reached. A placed copy is recognised by its name
	/// containing BossRoom.
	/// </summary>
	public List<GameObject> bossRoomPrefabs;
	public GameObject chest;
	/// <summary>
	/// Tilesets. levelObjectNumber selects the one whose tiles, decorations, background and
	/// parallax layers are used for the whole level.
	/// </summary>
	public List<LevelObjects> levelObjects;
	/// <summary>
	/// Overwritten by BuildLevel: 3 main rooms and 2 secondary rooms on stage 1, then 4 and 3
	/// afterwards.
	/// </summary>
	public int levelSize;
	public int secondaryRoomsCount;
	/// <summary>
	/// Main chain in placement order. Index 0 is the start room, where the player spawns.
	/// </summary>
	public List<GameObject> createdRooms;
	public List<GameObject> createdAdditionalRooms;
	public List<GameObject> createdHiddenRooms;
	public GameObject doorPrefab;
	public FadeOut blackSpriteFadeOut;
	public int levelObjectNumber;
	public GameObject questGiver;
	/// <summary>
	/// Obstacle spacing: only every Nth obstacle marker gets an obstacle, with N chosen by stage in
	/// SpawnPlayerAndEnemies. Each value is used as an integer modulus, so it must be at least 1.
	/// Test mode sets all four to 1.
	/// </summary>
	public int minumumLevel=10;
	public int mediumLevel=6;
	public int hardLevel=3;
	public int nightmareLevel=2;
	
	/// <summary>
	/// Position of the secondary room's doorway that leads to the hidden room. It is set only when
	/// a hidden room is placed.
	/// </summary>
	private Vector3 hiddenRoomEntry;
	
	private List<GameObject> allRooms;
	private float smallBossCount = 7;
	/// <summary>
	/// Miniboss pool. It stays null in the lowest tier, and that is what keeps minibosses out of
	/// those stages.
	/// </summary>
	private List<GameObject> bossEnemyPrefabs;
	
	/// <summary>
	/// The order matters: Random.Range(0,4) is cast to this enum, and placement cycles through it
	/// as Right, Left, Up, Down.
	/// </summary>
	enum RoomDirections
	{
		Right,
		Left,
		Up,
		Down
	}
	
	public IEnumerator BuildLevel()
	{
		if(PlayerGameData.Instance.stageNumber==1)
		{
			this.levelSize=3;
			this.secondaryRoomsCount=2; 
		}
		else
		{
			this.levelSize=4;
			this.secondaryRoomsCount=3; 
		}
		
		// Tier by stage, with m = stageNumberMultiplier. Example with m 4: stages below 4 use
		// tileset 0 and easy rooms; 4 to 7 use tier 1; 8 to 11 use tier 2; 12 to 19 use tier 3
		// with all three room lists; from 20 on a random tileset and allRoomPrefabs are used.
		if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier)
		{
			// Enemy and obstacle pools keep their inspector values here, and bossEnemyPrefabs
			// stays unset.
			this.levelObjectNumber=0;
			smallBossCount=0;
			this.roomPrefabs.AddRange(this.easyRoomPrefabs);
		}
		else if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier*2)
		{
			this.levelObjectNumber=1;
			enemyPrefabs.Clear();
			enemyPrefabs.AddRange(hardEnemyPrefabs);
			bossEnemyPrefabs = hardBossEnemyPrefabs;
			this.roomPrefabs.AddRange(this.normalRoomPrefabs);
			obstaclesPrefabs=obstaclesEasyPrefabs;
			movableObstaclesPrefabs=movableEasyObstaclesPrefabs;
			movableHorizontalObstaclesPrefabs=movableEasyHorizontalObstaclesPrefabs;
			movableVerticalObstaclesPrefabs=movableEasyVerticalObstaclesPrefabs;
			movableStickedObstaclesPrefabs=movableEasyStickedObstaclesPrefabs;
		}
		else if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier*3)
		{
			this.levelObjectNumber=2;
			enemyPrefabs.Clear();
			enemyPrefabs.AddRange(nightmareEnemyPrefabs);
			bossEnemyPrefabs = nightmareBossEnemyPrefabs;
			this.roomPrefabs.AddRange(this.hardRoomPrefabs);
			obstaclesPrefabs=obstaclesHardPrefabs;
			movableObstaclesPrefabs=movableHardObstaclesPrefabs;
			movableHorizontalObstaclesPrefabs=movableHardHorizontalObstaclesPrefabs;
			movableVerticalObstaclesPrefabs=movableHardVerticalObstaclesPrefabs;
			movableStickedObstaclesPrefabs=movableHardStickedObstaclesPrefabs;
		}
		else if(PlayerGameData.Instance.stageNumber<20)
		{
			this.levelObjectNumber=3;
			enemyPrefabs.Clear();
			enemyPrefabs.AddRange(ultraNightmareEnemyPrefabs);
			bossEnemyPrefabs = ultraNightmaredBossEnemyPrefabs;
			this.roomPrefabs.AddRange(this.easyRoomPrefabs);
			this.roomPrefabs.AddRange(this.normalRoomPrefabs);
			this.roomPrefabs.AddRange(this.hardRoomPrefabs);
			obstaclesPrefabs=obstaclesHardPrefabs;
			movableObstaclesPrefabs=movableHardObstaclesPrefabs;
			movableHorizontalObstaclesPrefabs=movableHardHorizontalObstaclesPrefabs;
			movableVerticalObstaclesPrefabs=movableHardVerticalObstaclesPrefabs;
			movableStickedObstaclesPrefabs=movableHardStickedObstaclesPrefabs;
		}
		else
		{
			// Integer Random.Range excludes its upper bound, so any tileset index from 0 to
			// Count-1 can be picked.
			this.levelObjectNumber=Random.Range(0,levelObjects.Count);
			enemyPrefabs.Clear();
			enemyPrefabs.AddRange(ultraNightmareEnemyPrefabs);
			bossEnemyPrefabs = ultraNightmaredBossEnemyPrefabs;
			this.roomPrefabs.AddRange(this.allRoomPrefabs);
			obstaclesPrefabs=obstaclesHardPrefabs;
			movableObstaclesPrefabs=movableHardObstaclesPrefabs;
			movableHorizontalObstaclesPrefabs=movableHardHorizontalObstaclesPrefabs;
			movableVerticalObstaclesPrefabs=movableHardVerticalObstaclesPrefabs;
			movableStickedObstaclesPrefabs=movableHardStickedObstaclesPrefabs;
		}
		
		// A non-empty test list takes over the room pool and sets every obstacle spacing to 1, so
		// every obstacle marker gets an obstacle.
		if(testRoomPrefabs.Count!=0)
		{
			this.roomPrefabs=this.testRoomPrefabs;
			this.minumumLevel=1;
			this.mediumLevel=1;
			this.hardLevel=1;
			this.nightmareLevel=1;
		}
		
		createdRooms=new List<GameObject>();
		// The start room keeps its prefab position, and every later room is placed relative to it.
		GameObject curRoom = Instantiate(startRoomPrefabs[Random.Range(0,startRoomPrefabs.Count)]) as GameObject;
		
		// Unity defers Destroy to the end of the frame. Each 0.2 s pause lets pending destroys
		// complete before the next raycasts run.
		yield return new WaitForSeconds(0.2f);

		createdRooms.Add(curRoom);
		
		GameObject prevRoom = curRoom;
		
		float curYPos=0;
		float curXPos=0;
		bool isPlaced = false;
		
		GameObject prevRoomEntry = null;
		GameObject curRoomEntry = null;
		
		// Each pass docks one new room onto the previous one. A failed pass stops the chain, so
		// createdRooms can hold fewer than levelSize+1 rooms.
		for(int i=0; i<levelSize; i++)
		{
			// New rooms wait at z 50 until a spot is found, and only then move into the previous
			// room's z.
			curRoom = Instantiate(roomPrefabs[Random.Range(0,roomPrefabs.Count)], new Vector3(0,0,50), Quaternion.identity) as GameObject;
			
			MeshRenderer prevRoomBounds = prevRoom.GetComponent<MeshRenderer>();
			MeshRenderer curRoomBounds = curRoom.GetComponent<MeshRenderer>();
			
			RoomInfo prevRoomInfo = prevRoom.GetComponent<RoomInfo>();
			RoomInfo curRoomInfo = curRoom.GetComponent<RoomInfo>();
			
			// The first side is random; the others follow in enum order until each of the four has
			// been tried once.
			RoomDirections roomDirection = (RoomDirections)Random.Range(0,4);
			
			RoomDirections firstRoomDirection = roomDirection;
			
			while(!isPlaced)
			{
				yield return new WaitForSeconds(0.2f);
				
				switch(roomDirection)
				{
				case RoomDirections.Left:
					if(prevRoomInfo.entryLeft)
					{
						// The new room's y is set so its right entry lands at the height of the
						// previous room's left entry. Example: left entry at y 4 and a new room at
						// y 0 with its right entry at y -2 give curYPos 6, which puts that entry
						// at 4.
						curYPos = prevRoomInfo.entryLeft.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryRight.transform.position.y;
						// Puts the new room's centre one half-width left of the previous room's
						// left edge, so the two bounds touch.
						curXPos = prevRoomBounds.bounds.min.x - curRoomBounds.bounds.extents.x;
						
						// The fit test is probed at the candidate centre, in the previous room's z
						// plane.
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryRight;
							prevRoomEntry = prevRoomInfo.entryLeft;
							
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Right:
					if(prevRoomInfo.entryRight)
					{
						// Mirror of the left case: the entries are aligned on y, and the new room
						// sits flush against the previous room's right edge.
						curYPos = prevRoomInfo.entryRight.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryLeft.transform.position.y;
						curXPos = prevRoomBounds.bounds.max.x + curRoomBounds.bounds.extents.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryLeft;
							prevRoomEntry = prevRoomInfo.entryRight;
							
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Up:
					if(prevRoomInfo.entryUp)
					{
						// Vertical docking swaps the roles: y comes from the bounds edge and x
						// from the entry offset.
						curYPos = prevRoomBounds.bounds.max.y + curRoomBounds.bounds.extents.y;
						curXPos =prevRoomInfo.entryUp.transform.position.x+curRoom.transform.position.x - curRoomInfo.entryDown.transform.position.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryDown;
							prevRoomEntry = prevRoomInfo.entryUp;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Down:
					if(prevRoomInfo.entryDown)
					{
						curYPos = prevRoomBounds.bounds.min.y - curRoomBounds.bounds.extents.y;
						curXPos = prevRoomInfo.entryDown.transform.position.x+curRoom.transform.position.x - curRoomInfo.entryUp.transform.position.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryUp;
							prevRoomEntry = prevRoomInfo.entryDown;
							
							isPlaced=true;
						}
					}
					break;
				}
				
				if(!isPlaced)
				{
					// Directions are tried in enum order Right, Left, Up, Down, wrapping from Down
					// back to Right.
					roomDirection = (roomDirection<RoomDirections.Down)?(roomDirection+1):RoomDirections.Right;
					
					if(roomDirection==firstRoomDirection)
					{
						Debug.Log("NO MORE SPACE");
						break;
					}
				}
				
			}
			
			// A room that fits on no side is dropped and the main chain ends here.
			if(!isPlaced)
			{
				Destroy(curRoom);
				break;
			}
			
			// Only now is the room moved from its waiting spot to the position that was found.
			curRoom.transform.position = new Vector3(curXPos, curYPos, prevRoom.transform.position.z);
			
			prevRoom = curRoom;
			
			// Reset so the next room starts out unplaced.
			isPlaced=false;
			
			createdRooms.Add(curRoom);
			
			yield return new WaitForSeconds(0.2f);
			
			// Both facing entries are opened. Each wall's tile set depends on which side of its
			// room the entry sits, and dir3 points back into the entry's own room.
			if(roomDirection==RoomDirections.Left)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.left,  levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
				BuildEntryWall(prevRoomEntry, Vector3.up, Vector3.down, Vector3.right,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Right)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.right,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
				BuildEntryWall(prevRoomEntry, Vector3.up, Vector3.down, Vector3.left,  levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Up)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.up,  levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
				BuildEntryWall(prevRoomEntry, Vector3.left, Vector3.right, Vector3.down,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
			else if(roomDirection==RoomDirections.Down)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.down,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
				BuildEntryWall(prevRoomEntry, Vector3.left, Vector3.right, Vector3.up,  levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// Not awaited: BuildLevel ends here, and the next stage runs on its own.
		StartCoroutine(this.CreateSecondaryRooms());
	}
	
	/// <summary>
	/// Instantiates spawnableObject and sets it onto pointingObject, a marker or tile. It copies
	/// the pointer's rotation and aligns edges with the pointer's MeshRenderer bounds, which must
	/// exist. The new object's z comes from the prefab. Returns the new instance.
	/// </summary>
	private GameObject SpawnObject(GameObject spawnableObject, GameObject pointingObject, bool isAnchorOnTop = false)
	{
		GameObject curSpawnableGameobject = Instantiate(spawnableObject) as GameObject;
		tk2dSprite curSpawnableSprite = curSpawnableGameobject.GetComponent<tk2dSprite>();
		
		// Sprites use their untrimmed bounds, so transparent margins count toward size. Other
		// objects use their renderer bounds.
		Bounds spawnableObjectBounds;
		if(curSpawnableSprite!=null)
		{
			spawnableObjectBounds = curSpawnableSprite.GetUntrimmedBounds();
		}
		else
		{
			spawnableObjectBounds = curSpawnableGameobject.GetComponent<MeshRenderer>().bounds;
			if(curSpawnableGameobject.tag == "enemy")
			{
				// An enemy without a sprite gets 3 units of extra height, so it is raised 1.5
				// higher than its mesh alone would place it.
				spawnableObjectBounds=new Bounds(spawnableObjectBounds.center, spawnableObjectBounds.size + new Vector3(0,3,0));
			}
		}
		
		MeshRenderer pointingObjectBounds = pointingObject.GetComponent<MeshRenderer>();
		
		curSpawnableGameobject.transform.rotation=pointingObject.transform.rotation;
		
		// A quaternion z of -1 is a 180 degree turn about z. Such an upside-down pointer gets the
		// object hung from its top edge, like a ceiling anchor.
		if(pointingObject.transform.rotation.z == -1)			//it is dirty hack!!!
		{
			curSpawnableGameobject.transform.position = new Vector3(pointingObject.transform.position.x, pointingObjectBounds.bounds.max.y- spawnableObjectBounds.extents.y, spawnableObject.transform.position.z);
		}
		else
		{
			if(isAnchorOnTop)
			{
				// Top edges are aligned: a pointer max.y of 10 and an extents.y of 0.5 put the
				// centre at 9.5.
				curSpawnableGameobject.transform.position = new Vector3(pointingObject.transform.position.x, pointingObjectBounds.bounds.max.y- spawnableObjectBounds.extents.y, spawnableObject.transform.position.z);
			}
			else
			{
				// Pointers turned 90 or 270 degrees (within 0.1) sit on side walls. The x offset
				// uses extents.y because the object is turned sideways with the pointer.
				if(pointingObject.transform.rotation.eulerAngles.z>89.9f && pointingObject.transform.rotation.eulerAngles.z<90.1f)
				{
					curSpawnableGameobject.transform.position = new Vector3(pointingObjectBounds.bounds.max.x- spawnableObjectBounds.extents.y, pointingObjectBounds.bounds.min.y+spawnableObjectBounds.extents.y, spawnableObject.transform.position.z);
				}
				else if(pointingObject.transform.rotation.eulerAngles.z>269.9f && pointingObject.transform.rotation.eulerAngles.z<270.1f)
				{
					curSpawnableGameobject.transform.position = new Vector3(pointingObjectBounds.bounds.min.x+ spawnableObjectBounds.extents.y, pointingObjectBounds.bounds.min.y+spawnableObjectBounds.extents.y, spawnableObject.transform.position.z);
				}
				else
				{
					// By default bottom edges are aligned: a pointer min.y of 2 and an extents.y
					// of 0.5 give y 2.5, centred on the pointer's x.
					curSpawnableGameobject.transform.position = new Vector3(pointingObject.transform.position.x, pointingObjectBounds.bounds.min.y+ spawnableObjectBounds.extents.y, spawnableObject.transform.position.z);
				}
			}
		}
		
		return curSpawnableGameobject;
	}
	
	/// <summary>
	/// Reports whether a room with mr's extents fits centred at rcPos, using twelve rays: a cross
	/// from the centre along both axes, plus rays along the four edges. Each ray length and edge
	/// offset is pulled 0.1 inside the box, so a neighbour whose walls merely touch the candidate
	/// does not count. Any hit fails. Example: extents (8,5) give horizontal rays of 7.9 and
	/// vertical rays of 4.9, with edge rays starting at x ±7.9 or y ±4.9.
	/// </summary>
	private bool isEmpty(Vector3 rcPos, MeshRenderer mr)
	{
		if(!Physics.Raycast(rcPos, Vector3.left, mr.bounds.extents.x-0.1f))
		{
			if(!Physics.Raycast(rcPos, Vector3.right, mr.bounds.extents.x-0.1f))
			{
				if(!Physics.Raycast(rcPos, Vector3.up, mr.bounds.extents.y-0.1f))
				{
					if(!Physics.Raycast(rcPos, Vector3.down, mr.bounds.extents.y-0.1f))
					{
						// Edge probes: down and up from the left and right sides, then left and
						// right from the top and bottom sides.
						if(!Physics.Raycast(rcPos+new Vector3(mr.bounds.extents.x-0.1f,0,0), Vector3.down, mr.bounds.extents.y-0.1f))
						{
							if(!Physics.Raycast(rcPos-new Vector3(mr.bounds.extents.x-0.1f,0,0), Vector3.down, mr.bounds.extents.y-0.1f))
							{
								if(!Physics.Raycast(rcPos+new Vector3(mr.bounds.extents.x-0.1f,0,0), Vector3.up, mr.bounds.extents.y-0.1f))
								{
									if(!Physics.Raycast(rcPos-new Vector3(mr.bounds.extents.x-0.1f,0,0), Vector3.up, mr.bounds.extents.y-0.1f))
									{
										if(!Physics.Raycast(rcPos+new Vector3(0,mr.bounds.extents.y-0.1f,0), Vector3.left, mr.bounds.extents.x-0.1f))
										{
											if(!Physics.Raycast(rcPos-new Vector3(0,mr.bounds.extents.y-0.1f,0), Vector3.left, mr.bounds.extents.x-0.1f))
											{
												if(!Physics.Raycast(rcPos+new Vector3(0,mr.bounds.extents.y-0.1f,0), Vector3.right, mr.bounds.extents.x-0.1f))
												{
													if(!Physics.Raycast(rcPos-new Vector3(0,mr.bounds.extents.y-0.1f,0), Vector3.right, mr.bounds.extents.x-0.1f))
													{
														return true;
													}
													else
														return false;
												}
												else
													return false;
											}
											else
												return false;
										}
										else
											return false;
									}
									else
										return false;
								}
								else
									return false;
							}
							else
								return false;
						}
						else
							return false;
					}
					else
						return false;
				}
				else
					return false;
			}
			else
				return false;
		}
		else
			return false;
	}
	
	/// <summary>
	/// Makes one attempt per main room, walking createdRooms back from the last entry and stopping
	/// above index 1, so the first two rooms never get a secondary room. Example: levelSize 4 gives
	/// 5 main rooms, so j runs 4, 3, 2 and at most 3 rooms are added.
	/// </summary>
	private IEnumerator CreateSecondaryRooms()
	{
		createdAdditionalRooms=new List<GameObject>();
		
		float curYPos=0;
		float curXPos=0;
		bool isPlaced = false;
		
		GameObject prevRoomEntry = null;
		GameObject curRoomEntry = null;
		
		bool wasBossRoomPlaced = false; 
		
		int j = createdRooms.Count-1;
		int i = 0;
		
		while(j>1 && i<secondaryRoomsCount)
		{
			GameObject curRoom;
			
			// A boss stage is one where stage+1 divides by stageNumberMultiplier and the stage is
			// below 13; each attempt uses a boss room until one is placed. Example with multiplier
			// 4: stage 3 gives (3+1)/4 = 1 and prefab 0, stage 7 gives prefab 1, and stage 11
			// gives prefab 2.
			if(!wasBossRoomPlaced && (PlayerGameData.Instance.stageNumber+1) % PlayerGameData.Instance.stageNumberMultiplier==0 && PlayerGameData.Instance.stageNumber<13)
			{
				if((PlayerGameData.Instance.stageNumber+1)/PlayerGameData.Instance.stageNumberMultiplier==1)
				{
					curRoom = Instantiate(bossRoomPrefabs[0], new Vector3(0,0,50), Quaternion.identity) as GameObject;
				}
				else if((PlayerGameData.Instance.stageNumber+1)/PlayerGameData.Instance.stageNumberMultiplier==2)
				{
					curRoom = Instantiate(bossRoomPrefabs[1], new Vector3(0,0,50), Quaternion.identity) as GameObject;
				}
				else
				{
					curRoom = Instantiate(bossRoomPrefabs[2], new Vector3(0,0,50), Quaternion.identity) as GameObject;
				}
			}
			else
			{
				curRoom = Instantiate(roomPrefabs[Random.Range(0,roomPrefabs.Count)], new Vector3(0,0,50), Quaternion.identity) as GameObject;
			}
			
			// Every room prefab needs a MeshRenderer and a RoomInfo, since placement reads bounds
			// and the four entry slots from them.
			MeshRenderer curRoomBounds = curRoom.GetComponent<MeshRenderer>();
			RoomInfo curRoomInfo = curRoom.GetComponent<RoomInfo>();
			
			// The host is main room j. j drops by one after every attempt, whether or not the room
			// was placed.
			GameObject prevRoom = createdRooms[j];
			MeshRenderer prevRoomBounds = prevRoom.GetComponent<MeshRenderer>();
			RoomInfo prevRoomInfo = prevRoom.GetComponent<RoomInfo>();
			
			RoomDirections roomDirection = (RoomDirections)Random.Range(0,4);
			
			RoomDirections firstRoomDirection = roomDirection;
			
			// When all four sides fail, an ordinary room is swapped for a fresh random prefab.
			// Once curTries passes 5 the attempt ends, so up to 5 replacements are tried.
			int tries=5;
			int curTries=0;
			
			while(!isPlaced)
			{
				switch(roomDirection)
				{
				case RoomDirections.Left:
					if(prevRoomInfo.entryLeft)
					{
						curYPos = prevRoomInfo.entryLeft.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryRight.transform.position.y;
						curXPos = prevRoomBounds.bounds.min.x - curRoomBounds.bounds.extents.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryRight;
							prevRoomEntry = prevRoomInfo.entryLeft;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Right:
					if(prevRoomInfo.entryRight)
					{
						curYPos = prevRoomInfo.entryRight.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryLeft.transform.position.y;
						curXPos = prevRoomBounds.bounds.max.x + curRoomBounds.bounds.extents.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryLeft;
							prevRoomEntry = prevRoomInfo.entryRight;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Up:
					if(prevRoomInfo.entryUp)
					{
						curYPos = prevRoomBounds.bounds.max.y + curRoomBounds.bounds.extents.y;
						curXPos =prevRoomInfo.entryUp.transform.position.x+curRoom.transform.position.x - curRoomInfo.entryDown.transform.position.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryDown;
							prevRoomEntry = prevRoomInfo.entryUp;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Down:
					if(prevRoomInfo.entryDown)
					{
						curYPos = prevRoomBounds.bounds.min.y - curRoomBounds.bounds.extents.y;
						curXPos = prevRoomInfo.entryDown.transform.position.x+curRoom.transform.position.x - curRoomInfo.entryUp.transform.position.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryUp;
							prevRoomEntry = prevRoomInfo.entryDown;
							
							isPlaced=true;
						}
					}
					break;
				}
				
				if(!isPlaced)
				{
					Debug.Log("Not placed");
					roomDirection = (roomDirection<RoomDirections.Down)?(roomDirection+1):RoomDirections.Right;
					
					if(roomDirection==firstRoomDirection)
					{
						if(wasBossRoomPlaced)
						{
							Destroy(curRoom);
							curTries++;
							if(curTries>tries)
							{
								Debug.Log("Nothing helps. Shutting down");
								break;
							}
							else
							{
								Debug.Log("No place. Matching a new room");
								
								curRoom = Instantiate(roomPrefabs[Random.Range(0,roomPrefabs.Count)], new Vector3(0,0,50), Quaternion.identity) as GameObject;
								curRoomBounds = curRoom.GetComponent<MeshRenderer>();
								curRoomInfo = curRoom.GetComponent<RoomInfo>();
							}
						}
						else
						{
							Debug.Log("Boss room are busy. Going next");
							Destroy(curRoom);
							break;
						}
					}
				}
				
			}
			
			curRoom.transform.position = new Vector3(curXPos, curYPos, prevRoom.transform.position.z);
			
			if(isPlaced)
			{
				// Instantiate's clone name keeps the prefab name, so any placed prefab whose name
				// contains BossRoom ends boss placement.
				if(curRoom.name.Contains("BossRoom"))
				{
					wasBossRoomPlaced=true;
				}
				
				createdAdditionalRooms.Add(curRoom);
				
				// i counts only rooms that were placed.
				i++;
				
				isPlaced=false;
			}
			
			yield return new WaitForSeconds(0.2f);
			
			if(roomDirection==RoomDirections.Left)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.left,  levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
				BuildEntryWall(prevRoomEntry, Vector3.up, Vector3.down, Vector3.right,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Right)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.right,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
				BuildEntryWall(prevRoomEntry, Vector3.up, Vector3.down, Vector3.left,  levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Up)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.up,  levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
				BuildEntryWall(prevRoomEntry, Vector3.left, Vector3.right, Vector3.down,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
			else if(roomDirection==RoomDirections.Down)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.down,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
				BuildEntryWall(prevRoomEntry, Vector3.left, Vector3.right, Vector3.up,  levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
			
			j--;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// Hidden rooms are finished before tiling because GenerateTiles closes every doorway left
		// open and then opens the one recorded in hiddenRoomEntry.
		yield return StartCoroutine(this.CreateHiddenRooms());
		
		yield return new WaitForSeconds(0.2f);
		
		StartCoroutine(this.GenerateTiles());
	}
	
	/// <summary>
	/// Tries a hidden room against each secondary room in order and keeps the first that fits, so
	/// the level has at most one. Only the hidden room's own entry is opened here. The host's side
	/// stays a doorway object, which GenerateTiles walls and then makes passable.
	/// </summary>
	private IEnumerator CreateHiddenRooms()
	{
		float curYPos=0;
		float curXPos=0;
		bool isPlaced = false;
		
		createdHiddenRooms=new List<GameObject>();
		
		GameObject prevRoomEntry = null;
		GameObject curRoomEntry = null;
		
		for(int j=0; j<createdAdditionalRooms.Count; j++)
		{
			// Like the other rooms, it waits at z 50 until a spot is found.
			GameObject curRoom = Instantiate(hiddenRoomPrefabs[Random.Range(0,hiddenRoomPrefabs.Count)], new Vector3(0,0,50), Quaternion.identity) as GameObject;
			MeshRenderer curRoomBounds = curRoom.GetComponent<MeshRenderer>();
			RoomInfo curRoomInfo = curRoom.GetComponent<RoomInfo>();
			
			GameObject prevRoom = createdAdditionalRooms[j];
			MeshRenderer prevRoomBounds = prevRoom.GetComponent<MeshRenderer>();
			RoomInfo prevRoomInfo = prevRoom.GetComponent<RoomInfo>();
			
			RoomDirections roomDirection = (RoomDirections)Random.Range(0,4);
			
			RoomDirections firstRoomDirection = roomDirection;
			
			while(!isPlaced)
			{
				switch(roomDirection)
				{
				case RoomDirections.Left:
					if(prevRoomInfo.entryLeft)
					{
						curYPos = prevRoomInfo.entryLeft.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryRight.transform.position.y;
						curXPos = prevRoomBounds.bounds.min.x - curRoomBounds.bounds.extents.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryRight;
							prevRoomEntry = prevRoomInfo.entryLeft;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Right:
					if(prevRoomInfo.entryRight)
					{
						curYPos = prevRoomInfo.entryRight.transform.position.y+curRoom.transform.position.y - curRoomInfo.entryLeft.transform.position.y;
						curXPos = prevRoomBounds.bounds.max.x + curRoomBounds.bounds.extents.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryLeft;
							prevRoomEntry = prevRoomInfo.entryRight;
						
							isPlaced=true;
						}
					}
					break;
				case RoomDirections.Up:
					if(prevRoomInfo.entryUp)
					{
						curYPos = prevRoomBounds.bounds.max.y + curRoomBounds.bounds.extents.y;
						curXPos = prevRoomInfo.entryUp.transform.position.x+curRoom.transform.position.x - curRoomInfo.entryDown.transform.position.x;
						
						if(isEmpty(new Vector3(curXPos, curYPos, prevRoom.transform.position.z), curRoomBounds))
						{
							curRoomEntry = curRoomInfo.entryDown;
							prevRoomEntry = prevRoomInfo.entryUp;
						
							isPlaced=true;
						}
					}
					break;
				// Down is never tried, so a hidden room only docks left of, right of or above its
				// host.
				case RoomDirections.Down:
					break;
				}
				
				if(!isPlaced)
				{
					roomDirection = (roomDirection<RoomDirections.Down)?(roomDirection+1):RoomDirections.Right;
					
					if(roomDirection==firstRoomDirection)
					{
						Destroy(curRoom);
						break;
					}
				}
				
			}
			
			curRoom.transform.position = new Vector3(curXPos, curYPos, prevRoom.transform.position.z);
			
			yield return new WaitForSeconds(0.2f);
			
			if(isPlaced)
			{
				// Read after the pause, before GenerateTiles destroys this entry object.
				hiddenRoomEntry = prevRoomEntry.transform.position;
			}
			
			if(roomDirection==RoomDirections.Left)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.left,  levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Right)
			{
				BuildEntryWall(curRoomEntry, Vector3.up, Vector3.down, Vector3.right,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileDown, levelObjects[levelObjectNumber].tileUp);
			}
			else if(roomDirection==RoomDirections.Up)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.up,  levelObjects[levelObjectNumber].tileRightUp, levelObjects[levelObjectNumber].tileLeftUp, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
			else if(roomDirection==RoomDirections.Down)
			{
				BuildEntryWall(curRoomEntry, Vector3.left, Vector3.right, Vector3.down,  levelObjects[levelObjectNumber].tileRightDown, levelObjects[levelObjectNumber].tileLeftDown, levelObjects[levelObjectNumber].tileRight, levelObjects[levelObjectNumber].tileLeft);
			}
			
			if(isPlaced)
			{
				createdHiddenRooms.Add(curRoom);
				break;
			}
		}
		
		yield return new WaitForSeconds(0.2f);
	}	

	/// <summary>
	/// Tiling runs in a fixed order. Unused doorways of main and secondary rooms are walled, then
	/// placeholder terrain is swapped for the tileset. After that the hidden doorway is opened, and
	/// only then are the hidden room's own doorways walled and its fog reskinned.
	/// </summary>
	private IEnumerator GenerateTiles()
	{
		// Hidden rooms are left out here, so their walling waits until the hidden doorway is open.
		allRooms=new List<GameObject>(createdRooms);
		allRooms.AddRange(createdAdditionalRooms);
		
		foreach(GameObject GO in allRooms)
		{
			RoomInfo ri =  GO.GetComponent<RoomInfo>();
			
			// Each leftover entry gets the wall tile for its side: a bottom doorway gets tileUp, a
			// top one tileDown, a left one tileRight and a right one tileLeft.
			if(ri.entryDown!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileUp, ri.entryDown.transform.position, Quaternion.identity);
				Destroy(ri.entryDown);
			}
			if(ri.entryUp!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileDown, ri.entryUp.transform.position, Quaternion.identity);
				Destroy(ri.entryUp);
			}
			
			if(ri.entryLeft!=null)
			{
				
				Instantiate(levelObjects[levelObjectNumber].tileRight, ri.entryLeft.transform.position, Quaternion.identity);
				Destroy(ri.entryLeft);
			}
			if(ri.entryRight!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeft, ri.entryRight.transform.position, Quaternion.identity);
				Destroy(ri.entryRight);
			}
		}
		
		// Placeholders are matched by exact name. A tagged object whose name matches none of these
		// stays in the scene.
		List<GameObject> generatedBlankTiles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingTerrain"));
		
		for(int i=0; i<generatedBlankTiles.Count; i++)
		{
			GameObject blankTile = generatedBlankTiles[i];
			
			if(blankTile.name == "BlankCenter") 
			{
				Instantiate(levelObjects[levelObjectNumber].tileCenter, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankDoor")
			{
				Instantiate(levelObjects[levelObjectNumber].tileDoor, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankDown")
			{
				Instantiate(levelObjects[levelObjectNumber].tileDown, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankDownAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileDownAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankHorisAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileHorisAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeft")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeft, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeftAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeftAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeftDown")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeftDown, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeftDownSpaced")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeftDownSpaced, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeftUp")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeftUp, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankLeftUpSpaced")
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeftUpSpaced, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRight")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRight, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRightAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRightAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRightDown")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRightDown, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRightDownSpaced")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRightDownSpaced, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRightUp")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRightUp, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankRightUpSpaced")
			{
				Instantiate(levelObjects[levelObjectNumber].tileRightUpSpaced, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankUp")
			{
				Instantiate(levelObjects[levelObjectNumber].tileUp, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankUpAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileUpAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
			else if(blankTile.name == "BlankVertAlone")
			{
				Instantiate(levelObjects[levelObjectNumber].tileVertAlone, blankTile.transform.position, Quaternion.identity);
				Destroy(blankTile);
			}
		}
		
		// The background is instantiated at the prefab's own position.
		Instantiate(levelObjects[levelObjectNumber].tiledBackground);
		
		yield return new WaitForSeconds(0.2f);
		
		// Colliders within 0.5 of the hidden doorway are turned off and greyed, leaving a wall
		// tile that can be walked through. The player is skipped so its collider stays on. With no
		// hidden room there is no doorway to open.
		Collider[] cols = createdHiddenRooms.Count > 0 ? Physics.OverlapSphere(hiddenRoomEntry, 0.5f) : new Collider[0];
		foreach(Collider col in cols)
		{
			
			if(col.tag!="Player")
			{
				col.enabled=false;
				tk2dSprite sprite = col.gameObject.GetComponent<tk2dSprite>();
				if(sprite!=null)
				{
					sprite.color = new Color(0.6f,0.6f,0.6f,1.0f);
				}
			}
		}
		
		foreach(GameObject GO in createdHiddenRooms)
		{
			RoomInfo ri =  GO.GetComponent<RoomInfo>();
			
			if(ri.entryDown!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileUp, ri.entryDown.transform.position, Quaternion.identity);
				Destroy(ri.entryDown);
			}
			if(ri.entryUp!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileDown, ri.entryUp.transform.position, Quaternion.identity);
				Destroy(ri.entryUp);
			}
			
			if(ri.entryLeft!=null)
			{
				
				Instantiate(levelObjects[levelObjectNumber].tileRight, ri.entryLeft.transform.position, Quaternion.identity);
				Destroy(ri.entryLeft);
			}
			if(ri.entryRight!=null)
			{
				Instantiate(levelObjects[levelObjectNumber].tileLeft, ri.entryRight.transform.position, Quaternion.identity);
				Destroy(ri.entryRight);
			}
			
			if(ri.hiddenRoomFog!=null)
			{
				// The fog's tiled sprite takes the sprite of the tileset's centre tile, the same
				// one used for BlankCenter placeholders.
				ri.hiddenRoomFog.GetComponent<tk2dTiledSprite>().SetSprite(levelObjects[levelObjectNumber].tileCenter.GetComponent<tk2dSprite>().Collection, levelObjects[levelObjectNumber].tileCenter.GetComponent<tk2dSprite>().spriteId);
			}
		}
		
		// Not awaited, so the final wait below runs alongside spawning.
		StartCoroutine(this.SpawnPlayerAndEnemies());
		
		yield return new WaitForSeconds(0.2f);
	}
	
	/// <summary>
	/// Spawns the player in the start room and fills tagged markers in a fixed order: obstacles,
	/// miniboss, enemies, exit door, quest giver, then decorations. Every marker is destroyed.
	/// After a pause it activates play: enemy list, platforms, parallax, camera scrolling, player
	/// controls, fade, popup and the tier's achievement.
	/// </summary>
	private IEnumerator SpawnPlayerAndEnemies()
	{
		// The start room's RoomInfo must have a spawnPoint.
		GameManager.Instance.SpawnPlayer(createdRooms[0].GetComponent<RoomInfo>().spawnPoint.transform.position);
		
		int obstacleCounter = 1;
		
		// Spacing by stage: stage 1 uses minumumLevel, below 7 (stage 0 included) mediumLevel,
		// below 12 hardLevel, below 20 nightmareLevel, and from stage 20 on it is 1.
		if(PlayerGameData.Instance.stageNumber == 1)
			obstacleCounter = minumumLevel;
		else if(PlayerGameData.Instance.stageNumber < 3)
			obstacleCounter = mediumLevel;
		else if(PlayerGameData.Instance.stageNumber < 7)
			obstacleCounter = mediumLevel;
		else if(PlayerGameData.Instance.stageNumber < 12)
			obstacleCounter = hardLevel;
		else if (PlayerGameData.Instance.stageNumber < 20)
			obstacleCounter = nightmareLevel;
		else
			obstacleCounter=1;
		
		// One counter runs across all five obstacle groups, so the spacing carries on from one
		// group to the next. Example with spacing 3: markers 0, 3, 6 and so on of the combined
		// sequence get obstacles, and every marker is destroyed either way.
		int curObstacleNumber = 0;
		
		List<GameObject> generatedMoveableObstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingMoveableObstacles"));
		foreach(GameObject movableObstacleSpawn in generatedMoveableObstacles)
		{ 
			if(curObstacleNumber%obstacleCounter==0)
			{
				SpawnObject( movableObstaclesPrefabs[Random.Range(0,movableObstaclesPrefabs.Count)], movableObstacleSpawn );
			}
			curObstacleNumber++;
			Destroy(movableObstacleSpawn);
		}
		
		List<GameObject> generatedHorizontalMoveableObstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingHorizontalMovableObstacles"));
		foreach(GameObject movableObstacleSpawn in generatedHorizontalMoveableObstacles)
		{ 
			if(curObstacleNumber%obstacleCounter==0)
			{
				SpawnObject( movableHorizontalObstaclesPrefabs[Random.Range(0,movableHorizontalObstaclesPrefabs.Count)], movableObstacleSpawn );
			}
			curObstacleNumber++;
			Destroy(movableObstacleSpawn);
		}
		
		List<GameObject> generatedVerticalMoveableObstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingVerticalMovableObstacles"));
		foreach(GameObject movableObstacleSpawn in generatedVerticalMoveableObstacles)
		{ 
			if(curObstacleNumber%obstacleCounter==0)
			{
				SpawnObject( movableVerticalObstaclesPrefabs[Random.Range(0,movableVerticalObstaclesPrefabs.Count)], movableObstacleSpawn );
			}
			curObstacleNumber++;
			Destroy(movableObstacleSpawn);
		}
		
		List<GameObject> generatedMoveableStickedObstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingMoveableStickedObstacles"));
		foreach(GameObject movableObstacleSpawn in generatedMoveableStickedObstacles)
		{ 
			if(curObstacleNumber%obstacleCounter==0)
			{
				SpawnObject( movableStickedObstaclesPrefabs[Random.Range(0,movableStickedObstaclesPrefabs.Count)], movableObstacleSpawn );
			}
			curObstacleNumber++;
			Destroy(movableObstacleSpawn);
		}
		
		List<GameObject> generatedObstacles = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingObstacles"));
		foreach(GameObject obstacleSpawn in generatedObstacles)
		{ 
			if(curObstacleNumber%obstacleCounter==0)
			{
				SpawnObject( obstaclesPrefabs[Random.Range(0,obstaclesPrefabs.Count)], obstacleSpawn );
			}
			curObstacleNumber++;
			Destroy(obstacleSpawn);
		}
		
		List<GameObject> generatedEnemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingEnemies"));
		// A miniboss appears only when the tier set a boss pool.
		if(bossEnemyPrefabs!=null && bossEnemyPrefabs.Count>0)
		{
			// Integer Random.Range excludes its max, so the miniboss marker index lies from 5 to
			// Count-2; with 12 markers that is 5 to 10. The range needs at least 7 markers to be
			// non-empty.
			int minibossPos = Random.Range(5,generatedEnemies.Count-1);
			SpawnObject( bossEnemyPrefabs[Random.Range(0,bossEnemyPrefabs.Count)], generatedEnemies[minibossPos]);
			Destroy(generatedEnemies[minibossPos]);
			generatedEnemies.RemoveAt(minibossPos);
		}
		
		foreach(GameObject enemySpawn in generatedEnemies)
		{ 
			// SetLevel is applied only where the spawned enemy has an EnemyAsbtract component.
			EnemyAsbtract enemy = SpawnObject( enemyPrefabs[Random.Range(0,enemyPrefabs.Count)], enemySpawn ).GetComponent<EnemyAsbtract>();
			if(enemy!=null)
			{
				enemy.SetLevel(PlayerGameData.Instance.stageNumber);
			}
			Destroy(enemySpawn);
		}
		
		// These markers are only removed; nothing is spawned on them.
		List<GameObject> generatedSpawnPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingSpawnPoints"));
		foreach(GameObject spPoint in generatedSpawnPoints)
		{
			Destroy(spPoint);
		}
		
		List<GameObject> generatedDoorPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingDoorPoints"));
		foreach(GameObject dPoint in generatedDoorPoints)
		{
			Destroy(dPoint);
		}
		
		List<GameObject> generatedDecorations = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingDecorations"));
		int doorNumber;
		// The exit door prefers the last six decoration markers in FindGameObjectsWithTag order.
		// With 20 markers, Random.Range(14,20) picks 14 to 19.
		if(generatedDecorations.Count > 6)
			doorNumber = Random.Range(generatedDecorations.Count-6,generatedDecorations.Count);
		else
			doorNumber = Random.Range(0, generatedDecorations.Count);
		
		// There is no exit door on boss stages up to 12, the same stages that get a boss room.
		if(((PlayerGameData.Instance.stageNumber+1) % PlayerGameData.Instance.stageNumberMultiplier !=0) || PlayerGameData.Instance.stageNumber>12)
		{
			SpawnObject(levelObjects[levelObjectNumber].tileDoor, generatedDecorations[doorNumber]);
			Destroy(generatedDecorations[doorNumber]);
			generatedDecorations.RemoveAt(doorNumber);
		}
		
		int chestCount = 15;
		// Picked after the door's marker is removed, so the two never share a marker. The quest
		// giver is an existing object, moved to 0.75 below its marker.
		int questgiverNumber = Random.Range(0,generatedDecorations.Count);
		if(questGiver!=null)
		{
			questGiver.transform.position = generatedDecorations[questgiverNumber].transform.position+ new Vector3(0, -0.75f, 0);
			Destroy(generatedDecorations[questgiverNumber]);
			generatedDecorations.RemoveAt(questgiverNumber);
		}
		
		// decorationNumber counts from 1, so the 15th, 30th and so on remaining markers get a
		// chest instead of a decoration.
		int decorationNumber = 0;
		foreach(GameObject decorationSpawn in generatedDecorations)
		{
			decorationNumber++;
			if(decorationNumber%chestCount==0)
			{
				SpawnObject(chest, decorationSpawn);
			}
			else
			{
				SpawnObject(levelObjects[levelObjectNumber].decorations[Random.Range(0, levelObjects[levelObjectNumber].decorations.Count)], decorationSpawn);
			}
			Destroy(decorationSpawn);
		}
		
		List<GameObject> generatedCeilingDecorations = new List<GameObject>(GameObject.FindGameObjectsWithTag("generatingCeilingDecorations"));
		foreach(GameObject decorationSpawn in generatedCeilingDecorations)
		{
			// Ceiling decorations hang from their marker's top edge.
			SpawnObject(levelObjects[levelObjectNumber].ceilingDecorations[Random.Range(0, levelObjects[levelObjectNumber].ceilingDecorations.Count)], decorationSpawn, true);
			Destroy(decorationSpawn);
		}
		
		// Lets the deferred Destroy calls on markers finish before the level is activated.
		yield return new WaitForSeconds(0.2f);
		
		GameManager.Instance.GetEnemies();
		
		List<GameObject> platforms = new List<GameObject>(GameObject.FindGameObjectsWithTag("MovingPlatforms"));
		foreach(GameObject platform in platforms)
		{
			platform.GetComponent<Platform>().ActivatePlatform();
		}
		
		// camera is the Camera on this same GameObject. The parallax layers are parented to it so
		// they follow it.
		GameObject bg = Instantiate(levelObjects[levelObjectNumber].parallaxLayers, camera.gameObject.transform.position, Quaternion.identity) as GameObject;
		bg.transform.parent = camera.transform;
		
		camera.gameObject.AddComponent<ScrollWithTransform>();
		
		// The player's collider and controller are switched on only now, after the level around
		// the player is complete.
		GameManager.Instance.player.collider.enabled=true;
		
		GameManager.Instance.player.GetComponent<RaycastCharacterController>().controllerActive=true;
		
		blackSpriteFadeOut.isStarted=true;
		
		// Any earlier popup is found by its clone name and removed, so two never show together.
		GameObject oldMes = GameObject.Find("PopupMessage2(Clone)");
		if(oldMes!=null)
			Destroy(oldMes);
		
		PopupMessageScript curPopupMes =  ((GameObject)Instantiate(GameManager.Instance.popupMessage2)).GetComponent<PopupMessageScript>();
		
		// A 4 s boss warning when stage+1 divides by the multiplier and the stage is at most 13;
		// otherwise a 2 s message.
		if((PlayerGameData.Instance.stageNumber+1) % PlayerGameData.Instance.stageNumberMultiplier==0 && PlayerGameData.Instance.stageNumber<=13)
		{
			curPopupMes.SetMessageData("DEADLY ENEMY APPEARED!\nACCQUIRE THE KEY FROM HIS CORPSE");
			curPopupMes.lifeTime=4f;
		}
		else
		{
			curPopupMes.SetMessageData("FIND THE KEY");
			curPopupMes.lifeTime=2f;
		}
		
		// Each tier from the second on reports its achievement to both achievement services for
		// every level built in it. The lowest tier only logs.
		if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier)
		{
			Debug.Log("Early stage");
		}
		else if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier*2)
		{
			GameManager.Instance.gameCenterWrapper.PostAchievement("What_is_this_place", 100f);
			Singletone<GooglePlayManager>.instance.reportAchievement("achievement_what_is_this_place");
			Debug.Log("What is this place?");
		}
		else if(PlayerGameData.Instance.stageNumber<PlayerGameData.Instance.stageNumberMultiplier*3)
		{
			GameManager.Instance.gameCenterWrapper.PostAchievement("We_need_to_go_deeper", 100f);
			Singletone<GooglePlayManager>.instance.reportAchievement("achievement_we_need_to_go_deeper");
			Debug.Log("We need to go deeper");
		}
		else
		{
			GameManager.Instance.gameCenterWrapper.PostAchievement("This_just_keeps_getting_better_and_better", 100f);
			Singletone<GooglePlayManager>.instance.reportAchievement("achievement_this_just_keeps_getting_better_and_better");
			Debug.Log("This just keeps getting better and better!");
		}
		
		yield return new WaitForSeconds(0.2f);
	}
	
	/// <summary>
	/// Opens a doorway when roomEntry is not null. It casts from the entry along dir1 and dir2 for
	/// the wall tiles on either side, replaces each hit tile, and finally destroys the entry. A
	/// replacement is tile1 (tile2 for dir2) when nothing lies within dist of the hit tile along
	/// dir3, otherwise tile3 (tile4). Callers pass a dir3 that points into the entry's own room.
	/// </summary>
	private void BuildEntryWall(GameObject roomEntry, Vector3 dir1, Vector3 dir2, Vector3 dir3, GameObject tile1, GameObject tile2, GameObject tile3, GameObject tile4)
	{
		if(roomEntry!=null)
		{
			tk2dSprite roomEntrySprite = roomEntry.GetComponent<tk2dSprite>();
			Bounds roomEntryBounds = roomEntrySprite.GetUntrimmedBounds();
			RaycastHit hit = new RaycastHit();
			
			// Reach is the entry's half-size along the search axis plus 0.1. For example, a
			// vertical entry with extents.y 1.5 searches 1.6 up and down.
			float dist = (dir1==Vector3.up)?(roomEntryBounds.extents.y + 0.1f): (roomEntryBounds.extents.x + 0.1f);
			
			if(Physics.Raycast(roomEntry.transform.position, dir1,out hit, dist))
			{
				if(!Physics.Raycast(hit.transform.gameObject.transform.position, dir3,dist))
				{
					SpawnObject(tile1, hit.transform.gameObject);
				}
				else
				{
					SpawnObject(tile3, hit.transform.gameObject);
				}
				
				// Destroy is deferred to the end of the frame, so the old tile can still be hit by
				// raycasts until the caller's next pause.
				Destroy(hit.transform.gameObject);
			} 
			
			if(Physics.Raycast(roomEntry.transform.position, dir2, out hit, dist))
			{
				if(!Physics.Raycast(hit.transform.gameObject.transform.position, dir3,dist))
				{
					SpawnObject(tile2, hit.transform.gameObject);
				}
				else
				{
					SpawnObject(tile4, hit.transform.gameObject);
				}
				
				Destroy(hit.transform.gameObject);
			}
			
			Destroy(roomEntry);
		}
	}
}
