/*
 * Builds a dungeon level at runtime by chaining room prefabs through their doors. Room data is
 * sampled into a shuffled queue. The first room sits at the level origin, and each later room is
 * attached to an active door of an already placed room and joined to it by a generated corridor. A
 * shared occupancy map of level-local tiles records every room and corridor tile, so each
 * candidate spot can be tested for overlap. Boss rooms go in a second pass, each placed as a lobby
 * plus a boss room linked by its own corridor. Awake then rebuilds the room lists and the
 * room-to-corridor map from child objects and their names, and spawns enemies, friend cages and
 * the hero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class LevelEdit : MonoBehaviour
{
	private enum PlaceType
	{
		ROOM,
		CORRIDOR
	}

	/// <summary>
	/// Pairs a placed room with one flag per door, keyed by the door's tile position in the room
	/// data. True means the door may still be used to attach a new room. The flags are PosValue
	/// objects that the generator flips in place, so a flag taken from a picker and set false is
	/// the same one stored in this list.
	/// </summary>
	private class RoomAndDoorActiveList
	{
		public Room room;
		public List<PosValue<bool>> doorActiveList;

		public RoomAndDoorActiveList(Room room, List<PosValue<bool>> doorActiveList)
		{
			this.room = room;
			this.doorActiveList = doorActiveList;
		}

		/// <summary>
		/// Nodes returning false are dropped from the generation queue, since nothing more can
		/// attach to them. An empty list counts as having no active door.
		/// </summary>
		public bool HasActiveDoor()
		{
			foreach (PosValue<bool> e in doorActiveList)
			{
				if (e.v)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// One room to be built: its role and the data asset it is instantiated from. The same RoomData
	/// can appear in several infos because sampling repeats.
	/// </summary>
	private class RoomGenerateInfo
	{
		public RoomType type;
		public RoomData data;

		public RoomGenerateInfo(RoomType type, RoomData data)
		{
			this.type = type;
			this.data = data;
		}
	}

	/// <summary>
	/// Replaced by GenerateLevel with whatever data it is given; Awake passes in the serialized
	/// value.
	/// </summary>
	public LevelData data;

	/// <summary>
	/// When false, Awake skips generation and works with the Room children already under this
	/// object, relying on their names to rebuild the corridor map.
	/// </summary>
	public bool needGenerateOnAwake = true;

	/// <summary>
	/// 복도가 아닌 실제 방들, 룸 이름은 Room %{no}
	/// </summary>
	private List<Room> rooms_ = new List<Room>();

	/// <summary>
	/// 룸 사이를 연결해주고 있는 복도들, 복도 이름은 Corridor %{a},{b}
	/// </summary>
	private List<Room> corridors_ = new List<Room>();

	/// <summary>
	/// 방-복도간 연결성을 표현
	/// </summary>
	private Dictionary<Room, List<Room>> corridorMap_ = new Dictionary<Room, List<Room>>();

	/// <summary>
	/// 복도의 최소 입구 길이의 절반(따라서 전체 입구는 2x)
	/// </summary>
	private int MIN_CORRIDOR_HALF_ENTRANCE = 4;

	/// <summary>
	/// 복도의 최소 길이
	/// </summary>
	private int MIN_CORRIDOR_LEN = 8;

	/// <summary>
	/// 복도의 최대 길이
	/// </summary>
	private int MAX_CORRIDOR_LEN = 24;

	/// <summary>
	/// Step size, in tiles, of the grid of candidate origins tried when searching for free space.
	/// With MAX_CORRIDOR_LEN 24 it gives distance steps 1, 5, 9, 13, 17, 21 and width steps 0 to
	/// 20.
	/// </summary>
	private readonly int ROOM_PLACEMENT_UNIT = 4;

	public List<Room> Rooms => rooms_;

	public List<Room> Corridors => corridors_;

	/// <summary>
	/// The steps run in a fixed order. Lists must be rebuilt from the children before the corridor
	/// map can be parsed from their names, and enemies, cages and the hero all read rooms_.
	/// Refreshing runs even after generation, so generated and pre-built levels take the same path.
	/// </summary>
	private void Awake()
	{
		if (needGenerateOnAwake)
		{
			GenerateLevel(data);
		}

		_RefreshRoomsAndCorridors();
		_RefreshCorridorMap();
		_CreateEnemiesByAuto();
		_CreateFriendCages(3);
		// Throws when no START room exists, which happens when data.startRooms was null or empty.
		_SetHeroToStartPos();
	}

	/// <summary>
	/// Destroys every child and empties all three collections. The occupancy map is not touched
	/// here because GenerateLevel builds a fresh one each time.
	/// </summary>
	public void Clear()
	{
		_RemoveChildren();
		rooms_.Clear();
		corridors_.Clear();
		_ClearCorridorMap();
	}

	public void GenerateLevel(LevelData data)
	{
		Clear();

		this.data = data;

		// Start gets exactly one entry and the other types take their configured counts. Each
		// entry is drawn independently from its candidate list, so repeats are possible, and a
		// null or empty list contributes nothing.
		List<RoomGenerateInfo> roomGenerateInfos = new List<RoomGenerateInfo>();
		_AddRoomGenerateInfos(roomGenerateInfos, RoomType.START, data.startRooms, 1);
		_AddRoomGenerateInfos(roomGenerateInfos, RoomType.BATTLE, data.battleRooms, data.battleRoomCount);
		_AddRoomGenerateInfos(roomGenerateInfos, RoomType.CHEST, data.chestRooms, data.chestRoomCount);
		_AddRoomGenerateInfos(roomGenerateInfos, RoomType.SHOP, data.shopRooms, data.shopRoomCount);

		Queue<RoomGenerateInfo> rgQueue = new Queue<RoomGenerateInfo>();
		_EnqueueRoomGenerateInfos(rgQueue, roomGenerateInfos);

		// Boss rooms are kept in their own queue, so they are placed only after the ordinary
		// rooms, in a pass with its own budget.
		List<RoomGenerateInfo> bossRoomGenerateInfos = new List<RoomGenerateInfo>();
		_AddRoomGenerateInfos(bossRoomGenerateInfos, RoomType.BOSS, data.bossRooms, data.bossRoomCount);

		Queue<RoomGenerateInfo> bossRdQueue = new Queue<RoomGenerateInfo>();
		_EnqueueRoomGenerateInfos(bossRdQueue, bossRoomGenerateInfos);

		// Occupancy of level-local tiles keyed by (x, z). It starts empty and is shared by every
		// room placement and corridor step of this generation.
		var placeInfoMap = new PosValueDict<bool>();

		// remain holds ordinary room infos that found no place within the budget; they are only
		// logged. Unplaced boss rooms throw inside _GenerateAllRooms instead.
		Queue<RoomGenerateInfo> remain = _GenerateAllRooms(placeInfoMap, rgQueue, bossRdQueue, data.bossLobby);
		UnityEngine.Debug.Log("remain : " + remain.Count);
	}

	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException for a room that has no corridor, such as
	/// the only room of a one-room level.
	/// </summary>
	public List<Room> GetCorridorListByRoom(Room room)
	{
		return corridorMap_[room];
	}

	/// <summary>
	/// Returns the first match in rooms_ order, or null; corridors are never searched.
	/// </summary>
	public Room FindRoom(Func<Room, bool> filter)
	{
		foreach (var r in rooms_)
		{
			if (filter(r))
				return r;
		}
		return null;
	}

	private void _SetHeroToStartPos()
	{
		var startRoom = FindRoom(r => r.RoomEdit.type == RoomType.START);
		if (startRoom == null)
		{
			throw new Exception("there is no start room!");
		}

		var cp = startRoom.FindCenterFloorWorldPos();

		// Hero and ActionCamera are resolved from the service locator, so both must be registered
		// before Awake. The camera is snapped after the move so it does not start at the old
		// position.
		var hero = Backpack.Locator.Resolve<Hero>();
		var cam = Backpack.Locator.Resolve<ActionCamera>();
		hero.transform.position = cp;
		cam.UpdateCameraPositionNow();
	}

	private void _CreateFriendCages(int cageCount)
	{
		var rp = new RandomUtil.RandomPicker<Room>(rooms_);
		for (int i = 0; i < cageCount; i++)
		{
			// Each pick takes a BATTLE room out of the picker, so no room gets two cages. Null
			// means no battle room is left and ends the loop early.
			Room room = rp.PickAndForget(r => r.RoomEdit.type == RoomType.BATTLE);
			if (room == null)
				break;

			Transform roomParent = room.GetObjectParent();
			// A null spawn means the pool has no FriendCage; placement then stops for all
			// remaining cages.
			GameObject go = ObjectPool.Pool.Spawn("FriendCage", true);
			if (go == null)
			{
				UnityEngine.Debug.LogError("can't fnid FriendCage in Pool");
				break;
			}

			Vector3 cagePos = _GetFriendCagePlacableWorldPos(room);
			// A NaN x is the failure sentinel returned by _GetFriendCagePlacableWorldPos.
			bool besidePosPicked = !float.IsNaN(cagePos.x);
			if (!besidePosPicked)
			{
				ObjectPool.Pool.Despawn(go);
				// Stepping i back keeps the cage count. The failed room has already been picked,
				// so the next pass draws a different battle room, and when none remain the null
				// check above ends the loop.
				i--;
				continue;
			}

			// Parenting first makes the cage move with its room. Local values are reset with a 180
			// degree turn about Y, and the world position from the tile search is applied last so
			// the reset cannot shift it.
			go.transform.parent = roomParent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			go.transform.localScale = Vector3.one;
			go.transform.position = cagePos;
		}
	}

	private Vector3 _GetFriendCagePlacableWorldPos(Room room)
	{
		RoomEdit.PlacableMapSet placableMapSet = room.RoomEdit.MakePlacableMapSet();
		IntVector2 placablePos = _GetRandomPlacablePosForFriendCage(placableMapSet);
		return placablePos != null ? room.RoomEdit.TilePosToPos(placablePos.ToVector3XZ()) : new Vector3(float.NaN, float.NaN, float.NaN);
	}

	private IntVector2 _GetRandomPlacablePosForFriendCage(RoomEdit.PlacableMapSet placableMapSet)
	{
		// Bounding rectangle of all FLOOR tiles, in tile coordinates; the random search below
		// stays inside it.
		Rect floorRect = placableMapSet.tileMap.ComputeRange((x, y, t) => t.tileInfo.type == MapTileInfo.Type.FLOOR);
		IntVector2 min = new IntVector2(floorRect.min);
		IntVector2 max = new IntVector2(floorRect.max);

		// Tries up to 30 random samples; after that the room is treated as having no spot and null
		// is returned.
		for (int i = 0; i < 30; ++i)
		{
			// Random.Range with int arguments excludes the upper bound, so x lands in [min.x + 2,
			// max.x - 2]. For a floor range of 0 to 10 that is 2 to 8, keeping the 3x3 check clear
			// of the rectangle's edge.
			int x = UnityEngine.Random.Range(min.x + 2, max.x + 1 - 2);
			int y = UnityEngine.Random.Range(min.y + 2, max.y + 1 - 2);
			if (_IsPlacableForFriendCage(placableMapSet, x, y))
			{
				return new IntVector2(x, y);
			}
		}
		return null;
	}

	// x, y 위치의 주변 1 타일 이내가 전부 FLOOR이고 아무 오브젝트도 없어야 배치 가능.
	private bool _IsPlacableForFriendCage(RoomEdit.PlacableMapSet placableMapSet, int x, int y)
	{
		for (int ax = x - 1; ax <= x + 1; ++ax)
		{
			for (int by = y - 1; by <= y + 1; ++by)
			{
				MapTile tile = placableMapSet.tileMap.Get(ax, by);
				// A missing tile is rejected the same way as a non-floor tile.
				bool tileIsFloor = tile != null && tile.tileInfo.type == MapTileInfo.Type.FLOOR;

				if (!tileIsFloor)
					return false;

				// Any object map holding an entry at this tile rejects the spot, whatever the
				// object is.
				var floorObjMapList = placableMapSet.floorObjMapList;
				foreach (var om in floorObjMapList)
				{
					var posInfo = om.Get(ax, by);
					if (posInfo != null)
						return false;
				}
			}
		}
		return true;
	}

	private void _CreateEnemiesByAuto()
	{
		// 적 배치
		foreach (Room room in rooms_)
		{
			RoomEdit roomEdit = room.RoomEdit;
			if (roomEdit.type == RoomType.BATTLE)
			{
				float neededEnemyScore = roomEdit.ComputeNeededEnemyScore();
				float rd = UnityEngine.Random.value;
				// Random.value lies in [0, 1], giving 20% one phase (below 0.2), 70% two phases
				// (0.2 up to 0.9) and 10% three phases. The initial 2 is always overwritten.
				int phaseCount = 2;
				if (rd < 0.2f)
				{
					phaseCount = 1;
				}
				else if (rd < 0.9f)
				{
					phaseCount = 2;
				}
				else
				{
					phaseCount = 3;
				}
				roomEdit.CreateEnemiesByAuto(neededEnemyScore, phaseCount);
			}
		}
	}

	/// <summary>
	/// Rebuilds both lists from the actual hierarchy. Any Room under this object whose RoomEdit
	/// type is CORRIDOR goes to corridors_ and every other Room goes to rooms_, in
	/// GetComponentsInChildren order.
	/// </summary>
	private void _RefreshRoomsAndCorridors()
	{
		rooms_.Clear();
		corridors_.Clear();

		foreach (Room room in GetComponentsInChildren<Room>())
		{
			if (room != null)
			{
				RoomEdit re = room.RoomEdit;
				if (re.type == RoomType.CORRIDOR)
				{
					corridors_.Add(room);
				}
				else
				{
					rooms_.Add(room);
				}
			}
		}
	}

	/// <summary>
	/// Seeds the result with the first room's ComputeBounds exactly as returned, then grows it with
	/// every other room and every corridor. Throws ArgumentOutOfRangeException when rooms_ is
	/// empty.
	/// </summary>
	private Rect _ComputeBound()
	{
		Rect result = rooms_[0].RoomEdit.ComputeBounds();

		for (int i = 1; i < rooms_.Count; ++i)
		{
			_UpdateBoundRect(rooms_[i], ref result);
		}

		for (int i = 0; i < corridors_.Count; ++i)
		{
			_UpdateBoundRect(corridors_[i], ref result);
		}
		return result;
	}

	/// <summary>
	/// Converts the tile-space rectangle's two corners with the room's TilePosToPos, keeps their x
	/// and z, and widens result to contain them using component-wise min and max.
	/// </summary>
	private void _UpdateBoundRect(Room room, ref Rect result)
	{
		Rect rect = room.RoomEdit.ComputeBounds();
		Vector3 rectMin = room.RoomEdit.TilePosToPos(new Vector3(rect.min.x, 0, rect.min.y));
		Vector3 rectMax = room.RoomEdit.TilePosToPos(new Vector3(rect.max.x, 0, rect.max.y));
		rect.min = new Vector2(rectMin.x, rectMin.z);
		rect.max = new Vector2(rectMax.x, rectMax.z);
		result.min = Vector2.Min(result.min, rect.min);
		result.max = Vector2.Max(result.max, rect.max);
	}

	private void _EnqueueRoomGenerateInfos(Queue<RoomGenerateInfo> rgQueue, List<RoomGenerateInfo> roomGenInfos)
	{
		// Drains the picker into the queue. Each info goes in once, in the order PickAndForget
		// yields them.
		RandomUtil.RandomPicker<RoomGenerateInfo> rp = new RandomUtil.RandomPicker<RoomGenerateInfo>(roomGenInfos);
		while (rp.leftCount > 0)
		{
			rgQueue.Enqueue(rp.PickAndForget());
		}
	}

	private void _AddRoomGenerateInfos(List<RoomGenerateInfo> roomDatas, RoomType type, List<RoomData> cands, int count)
	{
		// A null or empty candidate list adds nothing, and so does a count of zero or less.
		if (cands == null || cands.Count <= 0)
			return;

		for (int i = 0; i < count; ++i)
		{
			// 중복해서 나올 수도 있고..
			int index = UnityEngine.Random.Range(0, cands.Count);
			RoomData rd = cands[index];
			roomDatas.Add(new RoomGenerateInfo(type, rd));
		}
	}

	private Queue<RoomGenerateInfo> _GenerateAllRooms(PosValueDict<bool> placeInfoMap, Queue<RoomGenerateInfo> rdQueue, Queue<RoomGenerateInfo> bossRdQueue, RoomData bossLobby)
	{
		Stopwatch sw = new Stopwatch();
		sw.Start();

		// 첫번째 방 추가.
		var roomAndDoorListNodes = new Queue<RoomAndDoorActiveList>();
		// The first info in rdQueue, of whatever type, becomes the seed room at the level origin
		// with no neighbor or corridor. Dequeue throws InvalidOperationException if there are no
		// ordinary infos.
		roomAndDoorListNodes.Enqueue(_GenerateRoom(placeInfoMap, null, null, rdQueue.Dequeue(), null, Vector3.zero));

		Stopwatch sw0 = new Stopwatch();
		sw0.Start();
		// The ordinary pass gets twice as many node visits as infos remain. For example, 9 infos
		// left after the seed allow 18 visits, and one visit can place several rooms.
		Queue<RoomGenerateInfo> result = _GenerateRoomsInQueue(placeInfoMap, roomAndDoorListNodes, rdQueue, bossLobby, rdQueue.Count * 2);
		sw0.Stop();

		Stopwatch sw1 = new Stopwatch();
		sw1.Start();
		// The boss pass reuses the node queue left by the first pass and gets ten visits per boss.
		// The filter skips START rooms, so a boss lobby is never attached directly to the start
		// room; such nodes are dropped from the queue during this pass.
		Queue<RoomGenerateInfo> result1 = _GenerateRoomsInQueue(placeInfoMap, roomAndDoorListNodes, bossRdQueue, bossLobby, bossRdQueue.Count * 10, r => (r.room.RoomEdit.type != RoomType.START));
		// Any boss info still queued makes generation throw.
		if (result1.Count > 0)
			throw new Exception("boss room couldn't be generated!!");
		sw1.Stop();

		sw.Stop();

		return result;
	}

	/// <summary>
	/// Expands the level like a breadth-first search. Each visit dequeues a node, tries its active
	/// doors in picker order and consumes one room info per door. Nodes with no active door, or
	/// rejected by the filter, are dropped. A failed attempt puts both the node and the info at the
	/// back, so a node can be in the queue more than once and the info is retried later. Returns
	/// the infos still queued when the budget, the nodes or the infos run out.
	/// </summary>
	private Queue<RoomGenerateInfo> _GenerateRoomsInQueue(PosValueDict<bool> placeInfoMap, Queue<RoomAndDoorActiveList> roomNodeQueue, Queue<RoomGenerateInfo> rdQueue, RoomData bossLobby, int processRepeatCount, Func<RoomAndDoorActiveList, bool> filter = null)
	{
		while (processRepeatCount > 0 && roomNodeQueue.Count > 0 && rdQueue.Count > 0)
		{
			--processRepeatCount;

			RoomAndDoorActiveList roomAndDoorListNode = roomNodeQueue.Dequeue();
			if (!roomAndDoorListNode.HasActiveDoor())
				continue;

			if (filter != null && !filter(roomAndDoorListNode))
				continue;

			RandomUtil.RandomPicker<PosValue<bool>> rp = new RandomUtil.RandomPicker<PosValue<bool>>(roomAndDoorListNode.doorActiveList);
			while (rp.leftCount > 0 && rdQueue.Count > 0)
			{
				PosValue<bool> doorAcivePos = rp.PickAndForget();
				// Doors already used or closed are skipped.
				if (!doorAcivePos.v)
					continue;

				RoomGenerateInfo rgInfo = rdQueue.Dequeue();

				Stopwatch sw2 = new Stopwatch();
				RoomAndDoorActiveList result = null;
				sw2.Start();
				if (rgInfo.type == RoomType.BOSS)
				{
					result = _GenerateBossRoom(placeInfoMap, roomAndDoorListNode, doorAcivePos, rgInfo, bossLobby);
				}
				else
				{
					result = _GenerateGeneralRoom(placeInfoMap, roomAndDoorListNode, doorAcivePos, rgInfo);
				}

				sw2.Stop();

				// On failure the node is re-queued so its other doors get another chance, and the
				// info goes to the back for a different node.
				if (result == null)
				{
					roomNodeQueue.Enqueue(roomAndDoorListNode);
					rdQueue.Enqueue(rgInfo);
					continue;
				}
				else
				{
					roomNodeQueue.Enqueue(result);
					// _GenerateRoom already cleared this flag on success; clearing it here as well
					// keeps the door closed for later visits.
					doorAcivePos.v = false;
					continue;
				}
			}
		}

		return rdQueue;
	}

	/// <summary>
	/// Works in three stages, each of which can fail with null: choose a door on the new room
	/// facing the neighbor's door, find free space for the room, then build the room and its
	/// corridor.
	/// </summary>
	private RoomAndDoorActiveList _GenerateGeneralRoom(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<bool> neighborDoorActiveValue, RoomGenerateInfo rgInfo)
	{
		PosValue<Door_serializable> newDoorPosValue = _ComputeNewRoomDoorPosValue(neighbor, neighborDoorActiveValue, rgInfo);
		if (newDoorPosValue == null)
			return null;

		Vector3 newRoomOrigin = _ComputeNewRoomOrigin(placeInfoMap, neighbor, neighborDoorActiveValue, rgInfo, newDoorPosValue);
		if (float.IsNaN(newRoomOrigin.x))
			return null;

		return _GenerateRoom(placeInfoMap, neighbor, neighborDoorActiveValue, rgInfo, newDoorPosValue, newRoomOrigin);
	}

	/// <summary>
	/// Places a boss lobby at the neighbor's door and a boss room beyond it, joined by a corridor,
	/// as one unit. The position search checks both footprints before anything is created. Returns
	/// the lobby node, not the boss node, so only the lobby enters the node queue.
	/// </summary>
	private RoomAndDoorActiveList _GenerateBossRoom(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<bool> neighborDoorActiveValue, RoomGenerateInfo rgInfo, RoomData bossLobby)
	{
		// boss room을 위해 lobby에 제일 위쪽에 있는 문을 찾는다.
		IntVector2 bossRoomBeginPosInLobby = null;
		foreach (var d in bossLobby.placableMapSet.doorMap)
		{
			if (d.v.rotation == 2)
			{
				// Moves x back by DOOR_WIDTH - 1 from the stored door position to the other edge
				// tile of the door; y is unchanged.
				bossRoomBeginPosInLobby = new IntVector2(d.x - (DoorInfo.DOOR_WIDTH - 1), d.y);
				break;
			}
		}

		// 보스방을 위해 보스방에 제일 아래쪽에 문(corridor연결용)을 찾는다.
		IntVector2 endPos = null;
		PosValue<Door_serializable> newDoorPosValueForBossRoom = null;
		foreach (var d in rgInfo.data.placableMapSet.doorMap)
		{
			if (d.v.rotation == 0)
			{
				endPos = new IntVector2(d.x, d.y);
				newDoorPosValueForBossRoom = new PosValue<Door_serializable>(d.x, d.y, d.v);
				break;
			}
		}

		// 보스룸의 배치 위치 찾기... 를 한다는 가정하에..보스룸 배치는 추가 corridor 배치가 필수다...
		// 보스룸의 corridor최소 배치 길이 + 보스룸과 연결해야할 corridor + lobby에서 입구쪽으로 배치해야할 corridor
		Vector3 bossRoomOffsetFromLobby = (bossRoomBeginPosInLobby - endPos + new IntVector2(0f, MIN_CORRIDOR_LEN * 1.5f)).ToVector3XZ();

		// The offset above is the lobby door position minus the boss door position plus (0,
		// MIN_CORRIDOR_LEN * 1.5). That is (0, 12) with the default of 8, so the boss room's
		// rotation-0 door ends up 12 tiles along +z from the lobby's rotation-2 door.
		int oldDoorX = neighborDoorActiveValue.x;
		int oldDoorY = neighborDoorActiveValue.y;
		Door_serializable oldDoor = neighbor.room.RoomEdit.data.placableMapSet.doorMap.Get(oldDoorX, oldDoorY);

		// The lobby is generated from its own BOSS_LOBBY info. _ComputeNewRoomDoorPosValue
		// therefore rejects a neighbor door of rotation 0, and otherwise picks a lobby door facing
		// the neighbor.
		RoomGenerateInfo lobbyRoomGenInfo = new RoomGenerateInfo(RoomType.BOSS_LOBBY, bossLobby);
		PosValue<Door_serializable> newDoorPosValue = _ComputeNewRoomDoorPosValue(neighbor, neighborDoorActiveValue, lobbyRoomGenInfo);
		if (newDoorPosValue == null)
			return null;

		PosValue<Door_serializable> neighborOldDoorPosValue = new PosValue<Door_serializable>(oldDoorX, oldDoorY, oldDoor);
		// A candidate is accepted only if the lobby fits at the origin and the boss room also fits
		// at the origin plus the offset.
		Vector3 newRoomOrigin = _FindPlacablePositionForBossRoom(placeInfoMap, neighbor, neighborOldDoorPosValue, newDoorPosValue, bossLobby, rgInfo.data, bossRoomOffsetFromLobby);
		if (float.IsNaN(newRoomOrigin.x))
			return null;

		RoomAndDoorActiveList lobbyNode = _GenerateRoom(placeInfoMap, neighbor, neighborDoorActiveValue, lobbyRoomGenInfo, newDoorPosValue, newRoomOrigin);
		if (lobbyNode == null)
			return null;

		// lobby의 입구 방향 문은 비활성화하고, 위쪽 문을 보스방 연결용으로 기억한다.
		PosValue<bool> bossCorridorDoor = null;
		foreach (var doorActiveValue in lobbyNode.doorActiveList)
		{
			Door_serializable door = bossLobby.placableMapSet.doorMap.Get(doorActiveValue.x, doorActiveValue.y);
			// Every lobby door with the entry door's rotation is closed, including the entry
			// itself. All other doors are opened, so the lobby can still grow rooms besides the
			// boss corridor.
			doorActiveValue.v = !(door.rotation == newDoorPosValue.v.rotation);

			if (door.rotation == 2)
			{
				bossCorridorDoor = doorActiveValue;
			}
		}

		// The boss room hangs off the lobby's rotation-2 door through its own rotation-0 door, so
		// the corridor between them is the facing type that _GenerateCorridor handles.
		RoomAndDoorActiveList roomAndDoorList = _GenerateRoom(placeInfoMap, lobbyNode, bossCorridorDoor, rgInfo, newDoorPosValueForBossRoom, newRoomOrigin + bossRoomOffsetFromLobby);
		if (roomAndDoorList == null)
			return null;

		return lobbyNode;
	}

	/// <summary>
	/// Chooses the door on the new room that will face the neighbor's door. Throws if the
	/// neighbor's flag is already cleared. Returns null when there is no neighbor, for a boss lobby
	/// against a rotation-0 door, or when the room has no door of the needed rotation.
	/// </summary>
	private PosValue<Door_serializable> _ComputeNewRoomDoorPosValue(RoomAndDoorActiveList neighbor, PosValue<bool> neighborDoorActiveValue, RoomGenerateInfo rgInfo)
	{
		RoomType roomType = rgInfo.type;
		RoomData roomData = rgInfo.data;
		if (neighbor == null)
			return null;

		if (!neighborDoorActiveValue.v)
			throw new Exception("already inactive door");

		int oldDoorX = neighborDoorActiveValue.x;
		int oldDoorY = neighborDoorActiveValue.y;
		Door_serializable oldDoor = neighbor.room.RoomEdit.data.placableMapSet.doorMap.Get(oldDoorX, oldDoorY);
		// Normalizes the rotation into 0..3 so negative values compare correctly; for example, -4
		// becomes ((-4 % 4) + 4) % 4 = 0.
		int invertedOldDoorRotation = (oldDoor.rotation % 4 + 4) % 4;
		if (roomType == RoomType.BOSS_LOBBY && invertedOldDoorRotation == 0)
			return null;

		return _FindNewSuitableDoorPosForGenerate(roomData, oldDoor);
	}

	/// <summary>
	/// Returns Vector3.zero when there is no neighbor, which puts the seed room at the level
	/// origin. Otherwise returns the first free candidate, or a NaN vector.
	/// </summary>
	private Vector3 _ComputeNewRoomOrigin(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<bool> neighborDoorActiveValue, RoomGenerateInfo rgInfo, PosValue<Door_serializable> newDoorPosValue)
	{
		RoomType roomType = rgInfo.type;
		RoomData roomData = rgInfo.data;
		if (neighbor == null)
			return Vector3.zero;

		int oldDoorX = neighborDoorActiveValue.x;
		int oldDoorY = neighborDoorActiveValue.y;
		Door_serializable oldDoor = neighbor.room.RoomEdit.data.placableMapSet.doorMap.Get(oldDoorX, oldDoorY);
		PosValue<Door_serializable> neighborOldDoorPosValue = new PosValue<Door_serializable>(oldDoorX, oldDoorY, oldDoor);
		return _FindPlacablePositionForRoom(placeInfoMap, neighbor, neighborOldDoorPosValue, roomData, newDoorPosValue);
	}

	/// <summary>
	/// Order matters. The neighbor's flag is cleared first, then the room object and its door flags
	/// are created, then the corridor. If the corridor cannot be built, the flag is restored and
	/// the new room destroyed, so the attempt leaves no entries in the lists. Occupancy for the
	/// room and its addition to rooms_ happen only after success.
	/// </summary>
	private RoomAndDoorActiveList _GenerateRoom(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<bool> neighborDoorActiveValue, RoomGenerateInfo rgInfo, PosValue<Door_serializable> newDoorPosValue, Vector3 newRoomOrigin)
	{
		RoomType roomType = rgInfo.type;
		RoomData roomData = rgInfo.data;
		if (neighbor != null && neighborDoorActiveValue != null)
		{
			if (!neighborDoorActiveValue.v)
				throw new Exception("already inactive door");

			neighborDoorActiveValue.v = false;
		}

		// The name uses rooms_.Count before the room is added, so room numbers follow placement
		// order, and a failed attempt frees its number for the next room.
		Room newRoom = _CreateRoom(roomType, roomData, newRoomOrigin);
		List<PosValue<bool>> newRoomDoorActiveList = _CreateDoorActiveListForNewRoom(roomData, newDoorPosValue);
		RoomAndDoorActiveList roomAndDoorList = new RoomAndDoorActiveList(newRoom, newRoomDoorActiveList);

		RoomEdit newRoomEdit = newRoom.RoomEdit;
		if (newDoorPosValue != null)
		{
			// The new room's entry door becomes a real door right away; the neighbor's door
			// changes only once the corridor exists.
			newRoomEdit.ReplaceDummyDoorToRealDoor(null, newDoorPosValue.x, newDoorPosValue.y);
		}

		if (neighbor != null)
		{
			int oldDoorX = neighborDoorActiveValue.x;
			int oldDoorY = neighborDoorActiveValue.y;
			Door_serializable oldDoor = neighbor.room.RoomEdit.data.placableMapSet.doorMap.Get(oldDoorX, oldDoorY);
			PosValue<Door_serializable> neighborOldDoorPosValue = new PosValue<Door_serializable>(oldDoorX, oldDoorY, oldDoor);
			Room corridor = _GenerateCorridor(placeInfoMap, neighbor.room, neighborOldDoorPosValue, newRoom, newDoorPosValue);
			if (corridor == null)
			{
				if (neighborDoorActiveValue != null)
					neighborDoorActiveValue.v = true;

				// 문 활성화 되돌리기
				GameObjectUtil.SafeDestroy(newRoom.gameObject);

				return null;
			}
			else
			{
				// corridor가 만들어지면 이웃 방의 문을 실제 문으로 바꾼다.
				neighbor.room.RoomEdit.ReplaceDummyDoorToRealDoor(null, neighborDoorActiveValue.x, neighborDoorActiveValue.y);

				corridors_.Add(corridor);
				_AddToCorridorMap(neighbor.room, corridor);
				_AddToCorridorMap(newRoom, corridor);
			}
		}

		// place info map 갱신
		_MarkPlaceInfoMap(placeInfoMap, newRoomEdit);

		rooms_.Add(newRoom);

		return roomAndDoorList;
	}

	/// <summary>
	/// Marks every tile in the room's tile map as occupied, converting room-local (x, 0, y) through
	/// the room's transform into level-local x and z.
	/// </summary>
	private void _MarkPlaceInfoMap(PosValueDict<bool> placeInfoMap, RoomEdit newRoomEdit)
	{
		Matrix4x4 rlToLLMat = _MakeRoomLocalToLevelLocalMat(newRoomEdit.transform);
		foreach (var m in newRoomEdit.data.placableMapSet.tileMap)
		{
			Vector3 posInRoomLocal = new Vector3(m.x, 0, m.y);
			IntVector3 posInLevelLocal = new IntVector3(rlToLLMat.MultiplyPoint(posInRoomLocal)); //  이번에 추가한 방의 타일의 Level Local Pos
			placeInfoMap.Set(posInLevelLocal.x, posInLevelLocal.z, true);
		}
	}

	/// <summary>
	/// Each door starts open or closed with a 50% chance, except the entry door, which is always
	/// closed. Then the first non-entry door the picker yields is forced open. If the entry is the
	/// only door, all flags stay false and the node is later dropped for having no active door.
	/// </summary>
	private List<PosValue<bool>> _CreateDoorActiveListForNewRoom(RoomData roomData, PosValue<Door_serializable> newDoorPosValue)
	{
		List<PosValue<bool>> newRoomDoorActiveList = new List<PosValue<bool>>();
		foreach (var d in roomData.placableMapSet.doorMap)
		{
			PosValue<bool> doorActiveValue = new PosValue<bool>(d.x, d.y, (UnityEngine.Random.Range(0, 2) == 1) ? true : false);
			if (newDoorPosValue != null && doorActiveValue.x == newDoorPosValue.x && doorActiveValue.y == newDoorPosValue.y)
			{
				// 입출구 방향의 문은 무조건 false.
				doorActiveValue.v = false;
			}

			newRoomDoorActiveList.Add(doorActiveValue);
		}

		// 문이 무조건 하나는 T가 되도록...
		var rp = new RandomUtil.RandomPicker<PosValue<bool>>(newRoomDoorActiveList);
		while (rp.leftCount > 0)
		{
			PosValue<bool> doorActiveValue = rp.PickAndForget();
			if (newDoorPosValue != null && doorActiveValue.x == newDoorPosValue.x && doorActiveValue.y == newDoorPosValue.y)
				continue;

			doorActiveValue.v = true;
			break;
		}

		return newRoomDoorActiveList;
	}

	/// <summary>
	/// Creates a Room wrapper under this object at newRoomOrigin in level-local space. The RoomEdit
	/// from roomData.CreateRoom is parented to it at zero offset, so only the wrapper's transform
	/// sets where the room is.
	/// </summary>
	private Room _CreateRoom(RoomType roomType, RoomData roomData, Vector3 newRoomOrigin)
	{
		GameObject go = new GameObject(_MakeRoomName(rooms_.Count));
		Room room = go.AddComponent<Room>();

		go.transform.parent = transform;
		go.transform.localPosition = newRoomOrigin;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;

		RoomEdit re = roomData.CreateRoom(roomType);
		re.transform.parent = go.transform;
		re.transform.localPosition = Vector3.zero;
		re.transform.localRotation = Quaternion.identity;
		re.transform.localScale = Vector3.one;

		room.SetRoomEdit(re);
		return room;
	}

	// 새로 추가될 방의 입출구 결정.
	private PosValue<Door_serializable> _FindNewSuitableDoorPosForGenerate(RoomData roomData, Door_serializable neighborDoor)
	{
		// Takes the opposite direction: a neighbor door of rotation 1 needs a new door of rotation
		// (1 + 2) % 4 = 3.
		int roomDoorRotation = (neighborDoor.rotation + 2) % 4;
		PosValue<Door_serializable> newDoorPosValue = _FindNewDoor(roomData, roomDoorRotation);
		return newDoorPosValue;
	}

	/// <summary>
	/// Argument 0, this object's name, is not used by the format, so room 3 is named "Room %3".
	/// _FetchRoomNoFromRoomName reads the number back from after the percent sign.
	/// </summary>
	private string _MakeRoomName(int no)
	{
		const string ROOM_NAME_FORMAT = "Room %{1}";
		return String.Format(ROOM_NAME_FORMAT, name, no);
	}

	/// <summary>
	/// Int32.Parse throws if the text after '%' is not a plain integer.
	/// </summary>
	private int _FetchRoomNoFromRoomName(string name)
	{
		int a = name.IndexOf('%');
		int no = Int32.Parse(name.Substring(a + 1));
		return no;
	}

	/// <summary>
	/// Rooms 2 and 5 give "Corridor %2,5". Once the level is reloaded from its children, this name
	/// is the only record of which rooms a corridor joins.
	/// </summary>
	private string _MakeCorridorName(int room0, int room1)
	{
		const string ROOM_NAME_FORMAT = "Corridor %{0},{1}";
		return String.Format(ROOM_NAME_FORMAT, room0, room1);
	}

	/// <summary>
	/// Splits the text after '%' at the comma, so "Corridor %2,5" yields [2, 5].
	/// </summary>
	private List<int> _FetchRoomNoListFromCorridorName(string name)
	{
		int a = name.IndexOf('%');
		var sub = name.Substring(a + 1);
		int b = sub.IndexOf(',');
		int no0 = Int32.Parse(sub.Substring(0, b));
		int no1 = Int32.Parse(sub.Substring(b + 1));
		return new List<int>() { no0, no1 };
	}

	/// <summary>
	/// Rebuilds room-to-corridor links from names alone. Each corridor's two numbers are turned
	/// back into room names and looked up, and the link is added for both rooms. A corridor naming
	/// a room that is not among the children throws KeyNotFoundException.
	/// </summary>
	private void _RefreshCorridorMap()
	{
		Dictionary<string, Room> roomNameRoomMap = new Dictionary<string, Room>();
		foreach (Room room in rooms_)
		{
			roomNameRoomMap[room.name] = room;
		}

		corridorMap_.Clear();
		foreach (Room corridor in corridors_)
		{
			List<int> roomNos = _FetchRoomNoListFromCorridorName(corridor.name);
			Room room0 = roomNameRoomMap[_MakeRoomName(roomNos[0])];
			Room room1 = roomNameRoomMap[_MakeRoomName(roomNos[1])];
			_AddToCorridorMap(room0, corridor);
			_AddToCorridorMap(room1, corridor);
		}
	}

	private void _ClearCorridorMap()
	{
		corridorMap_.Clear();
	}

	/// <summary>
	/// Creates the list on first use, so only rooms with at least one corridor get an entry.
	/// </summary>
	private void _AddToCorridorMap(Room room, Room corridor)
	{
		if (!corridorMap_.ContainsKey(room))
		{
			corridorMap_[room] = new List<Room>();
		}
		corridorMap_[room].Add(corridor);
	}

	/// <summary>
	/// Converts both doors into level-local positions, plus out and side directions derived from
	/// their rotations, then picks a corridor shape from the rotation difference. Only a difference
	/// of 2, with the doors facing each other, is handled; any other value throws.
	/// </summary>
	private Room _GenerateCorridor(PosValueDict<bool> placeInfoMap, Room neighbor, PosValue<Door_serializable> neighborDoorPosValue, Room newRoom, PosValue<Door_serializable> newDoorPosValue)
	{
		Door_serializable oldDoor = neighborDoorPosValue.v;
		Vector3 oldDoorOut = RoomEdit.GetRotatedTilePos(0, -1, oldDoor.rotation).ToVector3XZ(); // out
		Vector3 oldDoorOutNormal = RoomEdit.GetRotatedTilePos(1, 0, oldDoor.rotation).ToVector3XZ(); //normal. put position of corridor start

		Matrix4x4 oldRoomLToWMat = _MakeRoomLocalToLevelLocalMat(neighbor.transform);
		Vector3 oldDoorPos = new Vector3(neighborDoorPosValue.x, 0, neighborDoorPosValue.y);
		Vector3 oldDoorConnectPosOnCorridor = oldRoomLToWMat.MultiplyPoint(oldDoorPos);

		Door_serializable newDoor = newDoorPosValue.v;
		Vector3 newDoorOut = RoomEdit.GetRotatedTilePos(0, -1, newDoor.rotation).ToVector3XZ();
		Vector3 newDoorOutNormal = RoomEdit.GetRotatedTilePos(1, 0, newDoor.rotation).ToVector3XZ();

		Matrix4x4 newRoomLToWMat = _MakeRoomLocalToLevelLocalMat(newRoom.transform);
		Vector3 newDoorPos = new Vector3(newDoorPosValue.x, 0, newDoorPosValue.y);
		Vector3 newDoorConnectPosOnCorridor = newRoomLToWMat.MultiplyPoint(newDoorPos);

		// Adding 16 keeps the value positive before the modulo; old 1 and new 3 give (-2 + 16) % 4
		// = 2.
		int deltaRotation = ((oldDoor.rotation - newDoor.rotation) + 16) % 4;
		switch (deltaRotation)
		{
			case 2:
				return _GenerateCorridor_IS(placeInfoMap, neighbor, newRoom, oldDoorConnectPosOnCorridor, oldDoorOut, oldDoorOutNormal, newDoorConnectPosOnCorridor, newDoorOut, newDoorOutNormal);

			default:
				throw new Exception("unknown deltaRotation");
		}
	}

	// IS형 corridor 생성. IS형 = 두 문이 서로 마주 보는 형태.
	private Room _GenerateCorridor_IS(PosValueDict<bool> placeInfoMap, Room neighbor, Room newRoom, Vector3 neighborDoorPos, Vector3 neighborOutDir, Vector3 neighborOutNormalDir, Vector3 newRoomDoorPos, Vector3 newRoomOutDir, Vector3 newRoomOutNormalDir)
	{
		// IS형은 두번 끝으로 나눠서 생각하기 쉽게 정리한다.

		// 무조건 서로 바라보고 있어야함.
		int distance = Mathf.RoundToInt(Vector3.Dot(newRoomDoorPos - neighborDoorPos, neighborOutDir));

		// 게이트로부터 연장가능한 범위는?
		int maxLinearDistanceByNeighbor = _FindMaxLinearDistanceForCorridor(placeInfoMap, neighborDoorPos, neighborOutDir, neighborOutNormalDir, distance);
		// Each end can grow straight toward the other until it meets an occupied tile, capped at
		// distance - 1. If the two reaches together fall short of the gap, the straight runs
		// cannot meet and null is returned.
		int maxLinearDistanceByNew = _FindMaxLinearDistanceForCorridor(placeInfoMap, newRoomDoorPos, newRoomOutDir, newRoomOutNormalDir, distance);

		// corridor생성 할 공간 없으면 생성되는 방이 없음... 이런 경우는 거른다.
		if (maxLinearDistanceByNeighbor + maxLinearDistanceByNew < distance)
			return null;

		// 가능한 가장 긴 코리다 위치
		Vector3 maxPos0 = neighborDoorPos + neighborOutDir * maxLinearDistanceByNeighbor;
		Vector3 maxPos1 = newRoomDoorPos + newRoomOutDir * maxLinearDistanceByNew;

		// 만나는 지점 계산.
		int bPointDist = Mathf.RoundToInt(Vector3.Dot(maxPos0 - maxPos1, neighborOutDir) / 2);
		// When the two out directions are opposite, bPointDist works out to (reach0 + reach1 -
		// distance) / 2. With distance 20 and both reaches 19 it is (38 - 20) / 2 = 9, so the
		// start run is 9 tiles and the end run 19 - 9 = 10. Both runs must be at least
		// MIN_CORRIDOR_HALF_ENTRANCE tiles long.
		if (bPointDist < MIN_CORRIDOR_HALF_ENTRANCE || maxLinearDistanceByNew - bPointDist < MIN_CORRIDOR_HALF_ENTRANCE)
			return null;

		// corridor방의 이름은 양쪽 방의 번호로.
		int no0 = _FetchRoomNoFromRoomName(neighbor.name);
		int no1 = _FetchRoomNoFromRoomName(newRoom.name);

		// Corridor 생성.
		var corridorGO = new GameObject(_MakeCorridorName(no0, no1));
		var corridor = corridorGO.AddComponent<Room>();

		corridorGO.transform.parent = transform;
		// The corridor object sits at the neighbor's door, so its local tile coordinates are
		// measured from that door.
		corridorGO.transform.localPosition = neighborDoorPos;
		corridorGO.transform.localRotation = Quaternion.identity;
		corridorGO.transform.localScale = Vector3.one;

		// Corridor Contents 생성
		var corridorContentsTR = new GameObject("Corridor").transform;
		corridorContentsTR.parent = corridorGO.transform;
		corridorContentsTR.localPosition = Vector3.zero;
		corridorContentsTR.localRotation = Quaternion.identity;
		corridorContentsTR.localScale = Vector3.one;

		// RoomEdit 생성
		var cre = corridorContentsTR.gameObject.AddComponent<RoomEdit>();
		// The corridor's RoomData is created empty at runtime and takes only the neighbor's
		// config; the tiles are added below.
		cre.data = ScriptableObject.CreateInstance<RoomData>();
		cre.data.config = neighbor.RoomEdit.data.config; // config는 따로 설정해줌.
		cre.type = RoomType.CORRIDOR;

		corridor.SetRoomEdit(cre);

		var placableMapSet = cre.MakePlacableMapSet();

		// Corridor 의 시작 타일 배치.
		bool placeResult0 = _PlaceTilesForCorridor(cre, placableMapSet, placeInfoMap, neighborDoorPos, neighborOutDir, neighborOutNormalDir, bPointDist, true);
		if (!placeResult0)
		{
			GameObjectUtil.SafeDestroy(corridorGO);
			return null;
		}

		// Corridor 의 끝 타일 배치.
		bool placeResult1 = _PlaceTilesForCorridor(cre, placableMapSet, placeInfoMap, newRoomDoorPos, newRoomOutDir, newRoomOutNormalDir, maxLinearDistanceByNew - bPointDist, true);
		if (!placeResult1)
		{
			GameObjectUtil.SafeDestroy(corridorGO);
			return null;
		}

		// Corridor의 꺾어지는 타일 배치.
		Vector3 bEndPoint = neighborDoorPos + neighborOutNormalDir * (DoorInfo.DOOR_WIDTH - 1);
		if (Vector3.Dot(bEndPoint, neighborOutNormalDir) != Vector3.Dot(newRoomDoorPos, neighborOutNormalDir))
		{
			// 양쪽 문 연결 위치가 다를 경우 복도를 꺾어야 한다.
			if (Vector3.Dot((newRoomDoorPos - bEndPoint), neighborOutNormalDir) > 0)
			{
				// new room이 old room 위치보다 양옆으로 오른쪽에 있는 경우
				Vector3 posOriginLook = neighborOutNormalDir; // 시선 방향
				Vector3 posOriginLook2 = -neighborOutDir;    // 시선 방향에 직각인 방향
				Vector3 posOriginPos = neighborDoorPos + neighborOutDir * bPointDist - posOriginLook2 * (DoorInfo.DOOR_WIDTH / 2) - posOriginLook;

				// The sideways run's length is the side offset between the two doors plus one.
				int b = Mathf.RoundToInt(Vector3.Dot(newRoomDoorPos - neighborDoorPos, posOriginLook)) + 1; // 문 예외처리 때문에 하나 늘림

				bool placeResult00 = _PlaceTilesForCorridor(cre, placableMapSet, placeInfoMap, posOriginPos, posOriginLook, posOriginLook2, b, false);
				if (!placeResult00)
				{
					GameObjectUtil.SafeDestroy(corridorGO);
					return null;
				}
			}
			else
			{
				// new room이 old room 위치보다 양옆으로 왼쪽에 있는 경우
				Vector3 posOriginLook = -neighborOutNormalDir; // 시선 방향
				Vector3 posOriginLook2 = neighborOutDir;    // 시선 방향에 직각인 방향
				Vector3 posOriginPos = bEndPoint + neighborOutDir * bPointDist - posOriginLook2 * (DoorInfo.DOOR_WIDTH / 2) - posOriginLook;

				var offsetFromNeighbor = newRoomDoorPos + newRoomOutNormalDir * (DoorInfo.DOOR_WIDTH - 1);
				// Measures from the new door's far edge tile against bEndPoint along the leftward
				// direction, plus one, so the cross piece spans both door widths.
				int b = Mathf.RoundToInt(Vector3.Dot(offsetFromNeighbor - bEndPoint /* neighbor door center와 new room door의 정사영 거리 */, posOriginLook)) + 1; // 문 예외처리 때문에 하나 늘림

				bool placeResult00 = _PlaceTilesForCorridor(cre, placableMapSet, placeInfoMap, posOriginPos, posOriginLook, posOriginLook2, b, false);
				if (!placeResult00)
				{
					GameObjectUtil.SafeDestroy(corridorGO);
					return null;
				}
			}
		}

		return corridor;
	}

	/// <summary>
	/// For steps 1 to distance along outDir, and DOOR_WIDTH tiles along outNormalDir, marks each
	/// tile occupied in level space and places a floor tile at its corridor-local position. Step 0,
	/// the door tile itself, is not laid. With needDoor, a fake door is placed at origin facing
	/// outDir.
	/// </summary>
	private bool _PlaceTilesForCorridor(RoomEdit corridor, RoomEdit.PlacableMapSet placableMapSet, PosValueDict<bool> placeInfoMap, Vector3 origin, Vector3 outDir, Vector3 outNormalDir, int distance, bool needDoor)
	{
		Matrix4x4 lToCRLMat = _MakeLevelLocalToRoomLocalMat(corridor.transform);
		for (int distanceStep = 1; distanceStep <= distance; ++distanceStep)
		{
			Vector3 outDirDistanceA = outDir * distanceStep;
			for (int width = 0; width < DoorInfo.DOOR_WIDTH; ++width)
			{
				Vector3 outNormalDistanceB = outNormalDir * width;
				Vector3 pos = origin + outDirDistanceA + outNormalDistanceB;

				// 현재 위치 타일 점유 여부 갱신.
				IntVector3 placeInfoIndex = new IntVector3(pos);
				placeInfoMap.Set(placeInfoIndex.x, placeInfoIndex.z, true);

				// 타일의 corridor방 위치 계산.
				IntVector3 corridorLevelTileIndex = new IntVector3(lToCRLMat.MultiplyPoint(pos));

				// corridor용 타일 생성
				corridor.PlaceFloor_single(placableMapSet, corridorLevelTileIndex.x, corridorLevelTileIndex.z, false, -1/*specTagType*/);
			}
		}

		// 게이트 생성
		if (needDoor)
		{
			// 게이트 배치 위치 + 방향
			IntVector3 gateIndex = new IntVector3(lToCRLMat.MultiplyPoint(origin));
			// Converts outDir into a count of quarter turns: -forward gives 0, and +x gives
			// eulerAngles.y of 270 and so -3. The sign and range are left as computed.
			int gateRotation = Mathf.RoundToInt(Quaternion.FromToRotation(-Vector3.forward, outDir).eulerAngles.y * (-1) / 90f);

			// corridor에 게이트 생성
			corridor.PlaceFakeDoorForCorridor(placableMapSet, gateIndex.x, gateIndex.z, gateRotation);
		}

		return true;
	}

	// 게이트로 부터 연장 가능한 가장 긴 거리는??
	// 원점에서 corridor가 일직선 되는 범위까지 늘려갈 수 있는 최대 거리.
	private int _FindMaxLinearDistanceForCorridor(PosValueDict<bool> placeInfoMap, Vector3 origin, Vector3 outDir, Vector3 outNormalDir, int max)
	{
		// 진행 방향 공간 확보.
		for (int distanceStep = 1; distanceStep < max; ++distanceStep)
		{
			// Scans steps 1 to max - 1 across the door's width and returns the step before the
			// first occupied tile, or max - 1 if the strip is clear. With max 10 and a hit at step
			// 4 it returns 3.
			Vector3 outDirDistanceA = outDir * distanceStep;
			for (int width = 0; width < DoorInfo.DOOR_WIDTH; ++width)
			{
				Vector3 outNormalDistanceB = outNormalDir * width;
				Vector3 toPos = origin + outDirDistanceA + outNormalDistanceB;

				// 해당 위치가 차있으면 리턴.
				IntVector3 posV3 = new IntVector3(toPos);
				if (placeInfoMap.Get(posV3.x, posV3.z))
				{
					return distanceStep - 1;
				}
			}
		}

		return max - 1;
	}

	// 새방 생성을 위해 빈 공간을 찾자~
	private Vector3 _FindPlacablePositionForRoom(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<Door_serializable> neighborDoorPosValue, RoomData newRoomData, PosValue<Door_serializable> newDoorPosValue)
	{
		// Anchors the search at the neighbor door's far edge, pushed MIN_CORRIDOR_LEN tiles
		// outward and offset so the new room's entry door would land there. Candidates then step
		// outward along the door direction and sideways on both sides by ROOM_PLACEMENT_UNIT. The
		// first origin whose tiles are all free wins; otherwise a NaN vector is returned.
		int neighborDoorX = neighborDoorPosValue.x;
		int neighborDoorY = neighborDoorPosValue.y;
		Door_serializable neighborDoor = neighborDoorPosValue.v;

		Vector3 neighborDoorOut = RoomEdit.GetRotatedTilePos(0, -1, neighborDoor.rotation).ToVector3XZ();       // out
		Vector3 neighborDoorOutNormal = RoomEdit.GetRotatedTilePos(1, 0, neighborDoor.rotation).ToVector3XZ();  // normal

		Matrix4x4 neighborRoomLToWorldMat = _MakeRoomLocalToLevelLocalMat(neighbor.room.transform);
		Vector3 ndOutNormalPosInRoomLocal = new Vector3(neighborDoorX, 0, neighborDoorY) + neighborDoorOutNormal * (DoorInfo.DOOR_WIDTH - 1);
		// This position is level-local, since _MakeRoomLocalToLevelLocalMat maps into this
		// object's space, the same space as the occupancy map.
		Vector3 ndOutNormalPosInWorld = neighborRoomLToWorldMat.MultiplyPoint(ndOutNormalPosInRoomLocal);

		Matrix4x4 newRoomLToWorldMat = Matrix4x4.identity; // origin 없다가 가정한 위치에서의 newRd 문 위치를 알기 위한 행렬 계산.
		Vector3 newRoomDoorPosInRoomLocal = new Vector3(newDoorPosValue.x, 0, newDoorPosValue.y);
		Vector3 newRoomDoorPosInWorld = newRoomLToWorldMat.MultiplyPoint(newRoomDoorPosInRoomLocal);

		// 일단 new room의 원점(reference position)이 월드 원점인 것으로 계산.
		Vector3 worldPos0 = (ndOutNormalPosInWorld - newRoomDoorPosInWorld) + neighborDoorOut * MIN_CORRIDOR_LEN;

		// Six distance steps times six width steps, each tried on both sides, gives at most 72
		// checks; at width 0 both sides test the same spot.
		for (int distanceStep = 1; distanceStep <= MAX_CORRIDOR_LEN; distanceStep += ROOM_PLACEMENT_UNIT)
		{
			for (int widthStep = 0; widthStep < MAX_CORRIDOR_LEN; widthStep += ROOM_PLACEMENT_UNIT)
			{
				Vector3 distanceA = neighborDoorOut * distanceStep;
				Vector3 distanceB = neighborDoorOutNormal * widthStep;

				Vector3 originPosCandidate = worldPos0 + distanceA + distanceB;
				if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, newRoomData, originPosCandidate))
				{
					return originPosCandidate;
				}

				originPosCandidate = worldPos0 + distanceA + neighborDoorOutNormal * -widthStep;
				if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, newRoomData, originPosCandidate))
				{
					return originPosCandidate;
				}
			}
		}

		return new Vector3(float.NaN, float.NaN, float.NaN);
	}

	/// <summary>
	/// Uses the same grid as _FindPlacablePositionForRoom, but keeps a candidate only if the lobby
	/// fits there and the boss room also fits at the candidate plus bossRoomOffsetFromLobby.
	/// </summary>
	private Vector3 _FindPlacablePositionForBossRoom(PosValueDict<bool> placeInfoMap, RoomAndDoorActiveList neighbor, PosValue<Door_serializable> neighborDoorPosValue, PosValue<Door_serializable> newDoorPosValue, RoomData lobbyRoomData, RoomData bossRoomData, Vector3 bossRoomOffsetFromLobby)
	{
		int neighborDoorX = neighborDoorPosValue.x;
		int neighborDoorY = neighborDoorPosValue.y;
		Door_serializable neighborDoor = neighborDoorPosValue.v;

		Vector3 neighborDoorOut = RoomEdit.GetRotatedTilePos(0, -1, neighborDoor.rotation).ToVector3XZ();       // out
		Vector3 neighborDoorOutNormal = RoomEdit.GetRotatedTilePos(1, 0, neighborDoor.rotation).ToVector3XZ();  // normal

		Matrix4x4 neighborRoomLToWorldMat = _MakeRoomLocalToLevelLocalMat(neighbor.room.transform);
		Vector3 ndOutNormalPosInRoomLocal = new Vector3(neighborDoorX, 0, neighborDoorY) + neighborDoorOutNormal * (DoorInfo.DOOR_WIDTH - 1); // neighbor room의 문 중앙 위치.(방 로컬 좌표계)
		Vector3 ndOutNormalPosInWorld = neighborRoomLToWorldMat.MultiplyPoint(ndOutNormalPosInRoomLocal);   // neighbor room의 문 중앙 위치.(월드 좌표계)

		Matrix4x4 newRoomLToWorldMat = Matrix4x4.identity; // origin 없다고 가정한 위치에서의 newRoom의 문 위치를 알기 위한 행렬 계산.
		Vector3 newRoomDoorPosInRoomLocal = new Vector3(newDoorPosValue.x, 0, newDoorPosValue.y);
		Vector3 newRoomDoorPosInWorld = newRoomLToWorldMat.MultiplyPoint(newRoomDoorPosInRoomLocal);

		// boss lobby의 배치가능한 최초 위치. 이 위치로부터 연장된 corridor가 일직선이 되도록 배치할 수 있는 위치들을 찾는다.
		Vector3 worldPos0 = ndOutNormalPosInWorld - newRoomDoorPosInWorld + neighborDoorOut * MIN_CORRIDOR_LEN;

		for (int distanceStep = 1; distanceStep <= MAX_CORRIDOR_LEN; distanceStep += ROOM_PLACEMENT_UNIT)
		{
			for (int widthStep = 0; widthStep < MAX_CORRIDOR_LEN; widthStep += ROOM_PLACEMENT_UNIT)
			{
				Vector3 distanceA = neighborDoorOut * distanceStep;
				Vector3 distanceB = neighborDoorOutNormal * widthStep;

				// 똑바로 연결되는 위치 체크.
				Vector3 originPosCandidate = worldPos0 + distanceA + distanceB;
				if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, lobbyRoomData, originPosCandidate))
				{
					// 보스방 체크.
					Vector3 bossRoomRefPos = originPosCandidate + bossRoomOffsetFromLobby;
					if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, bossRoomData, bossRoomRefPos))
					{
						return originPosCandidate;
					}
				}

				// 바로 옆에 있는 위치 체크.
				originPosCandidate = worldPos0 + distanceA + neighborDoorOutNormal * -widthStep;
				if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, lobbyRoomData, originPosCandidate))
				{
					// 보스방 체크.
					Vector3 bossRoomRefPos = originPosCandidate + bossRoomOffsetFromLobby;
					if (_IsPlacable(placeInfoMap, newRoomLToWorldMat, bossRoomData, bossRoomRefPos))
					{
						return originPosCandidate;
					}
				}
			}
		}

		return new Vector3(float.NaN, float.NaN, float.NaN);
	}

	private Matrix4x4 _MakeRoomLocalToLevelLocalMat(Transform roomTransform)
	{
		// Room local to world, then world to this object's local space.
		// _MakeLevelLocalToRoomLocalMat below is its inverse.
		return transform.worldToLocalMatrix * roomTransform.localToWorldMatrix;
	}

	private Matrix4x4 _MakeLevelLocalToRoomLocalMat(Transform roomTransform)
	{
		return roomTransform.worldToLocalMatrix * transform.localToWorldMatrix;
	}

	/// <summary>
	/// Tests every tile of rd's tile map, shifted by origin in room-local space and then
	/// transformed, against the occupancy map. One occupied tile rejects the whole origin. Only the
	/// tiles in the map are checked, not a border around them.
	/// </summary>
	private bool _IsPlacable(PosValueDict<bool> placeInfoMap, Matrix4x4 roomLocalToLevelLocalMat, RoomData rd, Vector3 origin)
	{
		foreach (var m in rd.placableMapSet.tileMap)
		{
			IntVector3 tileOrigin = new IntVector3(roomLocalToLevelLocalMat.MultiplyPoint(new Vector3(m.x, 0, m.y) + origin));
			if (placeInfoMap.Get(tileOrigin.x, tileOrigin.z))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Collects every door whose normalized rotation matches and removes a random one from the
	/// list, returning null when none match. Adding 4 before the modulo makes -1 equal 3.
	/// </summary>
	private PosValue<Door_serializable> _FindNewDoor(RoomData rd, int rotation)
	{
		List<PosValue<Door_serializable>> candidateList = new List<PosValue<Door_serializable>>();
		foreach (var m in rd.placableMapSet.doorMap)
		{
			Door_serializable door = m.v;
			if (((door.rotation + 4) % 4 == (rotation + 4) % 4))
			{
				candidateList.Add(new PosValue<Door_serializable>(m.x, m.y, door));
			}
		}

		return candidateList.Count > 0 ? RandomUtil.PickAndRemove(ref candidateList) : null;
	}

	private void _RemoveChildren()
	{
		List<GameObject> childs = new List<GameObject>();
		// The children are collected first, so the index loop over the transform finishes before
		// any destroy runs.
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform c = transform.GetChild(i);
			childs.Add(c.gameObject);
		}
		foreach (GameObject child in childs)
		{
			GameObjectUtil.SafeDestroy(child);
		}

		rooms_.Clear();
		corridors_.Clear();
	}
}
