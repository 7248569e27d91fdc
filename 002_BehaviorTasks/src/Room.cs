/*
 * Runs one generated room at play time. Initialize pulls doors, tiles, enemy phases and an
 * optional start marker from the child RoomEdit. It then stretches wall colliders, fits the
 * PathArea to the tile bounds, builds the path graph and starts polling whether the hero is
 * inside. AfterInitialize needs every room's bounds, so it runs after generation: it asks
 * RoomManager for neighbors and adds the RoomEffect that MakeBright and MakeDark drive on this
 * room and its neighbors. Enemy phases advance through curPhaseIdx_, and CloseDoors and OpenDoors
 * share the gate locker list and its animation map.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using ReactiveValue;
using Pathfinding;

[RequireComponent(typeof(PathArea))]
public sealed class Room : MonoBehaviour
{
	#region "Properties"
	public List<Door> Doors { get { return doors_; } }
	public List<Enemy> Bosses { get { return bosses_; } }
	public List<DoorAndRoom> NeighborRooms { get { return neighborRooms_; } }
	public PathArea PathArea { get; private set; }
	/// <summary>
	/// Lazily finds and caches the first RoomEdit under this object when Initialize has not set
	/// one; it stays null if there is none.
	/// </summary>
	public RoomEdit RoomEdit {
		get {
			if(roomEdit_ == null) {
				// Scene上のstaticなRoomから呼ばれる場合
				roomEdit_ = GetComponentInChildren<RoomEdit>();
			}
			return roomEdit_;
		}
	}
	public void SetRoomEdit(RoomEdit roomEdit) { roomEdit_ = roomEdit; }  // Roomを手動で作るときの用
	public bool IsCorridor { get; private set; }
	public Bounds Bounds { get; private set; }	// world座標でのBounds
	#endregion
	
	/// <summary>
	/// Order matters here: items are replaced before the component searches, so those searches see
	/// the replaced objects. Wall colliders are stretched before the graph reads them. IsCorridor
	/// is set before CalculateBounds reads it, and Bounds is set before FitPathArea uses it.
	/// </summary>
	public void Initialize(RoomManager roomManager)
	{
		hero_ = Backpack.Locator.Resolve<Hero>();
		heroTr_ = hero_.transform;
		roomEdit_ = GetComponentInChildren<RoomEdit>();
		roomManager_ = roomManager;
		itemManager_ = Backpack.Locator.Resolve<ItemManager>();
		
		RoomEdit.PlacableMapSet placableMapSet = roomEdit_.MakePlacableMapSet();	// 描画時に呼ばれた場合はPlacableMapSetは作られていないので作る
		roomEdit_.RemoveAllDummyDoors(placableMapSet);	// ダミードアを全て削除（描画時に呼ばれた場合）
		roomEdit_.RemoveFloorObjectsInFrontOfDoors(placableMapSet);	// ドアの前の地面にあるオブジェクトを削除
		
		RoomItemPlacer roomItemPlacer = new RoomItemPlacer(this, roomManager.Level, roomEdit_);
		roomItemPlacer.ReplaceItems();	// 部屋配置部品による置き換え
		
		FindDoorsAndTiles();
		FindEnemies();
		_FindStartPos();
		
		ExtendWallColliders();
		
		PathArea = GetComponent<PathArea>();
		
		IsCorridor = gameObject.name.StartsWith("Corridor");
		Bounds = CalculateBounds();
		FitPathArea();
		
		CreatePathGraph();
		
		// Until AfterInitialize fills neighborRooms_, the polling loop only tests this room's own
		// Bounds.
		StartCoroutine(CheckHeroPresence());

		// 部屋を開けておく
		OpenDoors();
	}
	
	// 生成が終わった後
	public void AfterInitialize()
	{
		// 隣接する部屋を調べる
		roomManager_.FindNeighborRooms(this, neighborRooms_);
		// RoomEffect追加
		roomEffect_ = gameObject.AddComponent<RoomEffect>();
		roomEffect_.Initialize(this);
		
	}
	
	
	/// <summary>
	/// Spans tile positions on X/Z with Y fixed at 0. Unity's Expand grows the size by the amount
	/// on every axis. For example, tiles at x 0 and 10 give center 5 and size 10.95, or 12.95 for a
	/// corridor; height becomes 0.95.
	/// </summary>
	Bounds CalculateBounds()
	{
		Vector3 min = new Vector3(float.MaxValue, 0, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, 0, float.MinValue);
		foreach(MapTile tile in tiles_)
		{
			Vector3 pos = tile.transform.position;
			min.x = Mathf.Min(pos.x, min.x);
			min.z = Mathf.Min(pos.z, min.z);
			max.x = Mathf.Max(pos.x, max.x);
			max.z = Mathf.Max(pos.z, max.z);
		}
		
		Vector3 center = (min + max) * 0.5f;
		Vector3 size = max - min;
		var bounds = new Bounds(center, size);
		bounds.Expand(0.95f);	// パスファインディングには含まれない
		if(IsCorridor)
			bounds.Expand(2f);
		return bounds;
	}
	
	// 報酬設置
	public void PlaceReward(RewardSet.RewardInfo rewardInfo)
	{
		// ローカル座標で置く場所を見つける
		Vector3 placingLocalPos = FindCenterFloorPos();
		
		// 置く場所をワールド座標にする
		Vector3 placingPos = transform.TransformPoint(placingLocalPos);
		
		// A null template means the reward is spawned by name through ItemManager; otherwise the
		// prefab is instantiated.
		GameObject instance = null;
		if(rewardInfo.template == null)
		{
			// 名前から検索して生成
			instance = itemManager_.SpawnItemObject(rewardInfo.itemName);
		}
		else
		{
			// プレファブから生成
			instance = GameObjectUtil.InstantiatePrefab(rewardInfo.template);
		}
		
		// ワールド座標で設置
		Transform trans = instance.transform;
		// The parent is set first so the world position assigned last is not shifted by it.
		// Rotation and scale are reset relative to the Objects parent.
		trans.parent = GetObjectParent();
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		trans.position = placingPos;
	}
	
	// 床の真ん中のワールド座標
	public Vector3 FindCenterFloorWorldPos()
	{
		// A StartPos marker overrides the tile search.
		if(startPos_ != null) {
			return startPos_.transform.position;
		}
		
		Vector3 localPos = FindCenterFloorPos();
		
		// NaN means no floor tile was found, so callers must check x for NaN before using the
		// result.
		if( float.IsNaN(localPos.x) )
		{
			return localPos;
		}
		
		return transform.TransformPoint(localPos);
	}
	
	// 床の真ん中のローカル座標
	public Vector3 FindCenterFloorPos()
	{
		if(startPos_ != null) {
			return transform.InverseTransformPoint(startPos_.transform.position);
		}
		
		// Tile map coordinates are used directly as room-local X/Z.
		RoomEdit.SerializablePlacableMapSet.TileMap tileMap = roomEdit_.data.placableMapSet.tileMap;
		var range = tileMap.ComputeRange(null);
		
		// Mathf.RoundToInt rounds halves to even, so a range of xMin 0 and xMax 9 gives centerX 4.
		int centerX = Mathf.RoundToInt( (range.xMin + range.xMax) / 2f );
		int centerZ = Mathf.RoundToInt( (range.yMin + range.yMax) / 2f );
		
		int radiusX = Mathf.RoundToInt( range.width / 2f );
		int radiusZ = Mathf.RoundToInt( range.height / 2f );
		
		// Scans rectangle rings around the center, but j runs its whole range before i widens.
		// With i = 0 the center column is searched to its full Z radius first, so a floor tile
		// anywhere in that column wins over one directly beside the center. The first FLOOR tile
		// found is returned.
		for(int i=0; i<=radiusX; ++i) {
			for(int j=0; j<=radiusZ; ++j) {
				for(int x=centerX-i; x<=centerX+i; ++x) {
					int z = centerZ-j;
					MapTile_serializable tileInfo = tileMap.Get(x, z);
					if( tileInfo != null && tileInfo.type == MapTileInfo.Type.FLOOR ) {
						return new Vector3(x, 0, z);
					}
					z = centerZ+j;
					tileInfo = tileMap.Get(x, z);
					if( tileInfo != null && tileInfo.type == MapTileInfo.Type.FLOOR ) {
						return new Vector3(x, 0, z);
					}
				}
				for(int z=centerZ-j; z<=centerZ+j; ++z) {
					int x = centerX-i;
					MapTile_serializable tileInfo = tileMap.Get(x, z);
					if( tileInfo != null && tileInfo.type == MapTileInfo.Type.FLOOR ) {
						return new Vector3(x, 0, z);
					}
					x = centerX+i;
					tileInfo = tileMap.Get(x, z);
					if( tileInfo != null && tileInfo.type == MapTileInfo.Type.FLOOR ) {
						return new Vector3(x, 0, z);
					}
				}
			}
		}
		// No FLOOR tile lies within the radius.
		return new Vector3(float.NaN, float.NaN, float.NaN);
	}
	
	// 置物などの親を返す
	public Transform GetObjectParent() {
		// Cached. The first direct child named Objects is reused; otherwise one is created.
		if(objectParent_ != null)
			return objectParent_;
		// 存在確認
		int childCount = transform.childCount;
		for(int i=0; i<childCount; ++i) {
			Transform child = transform.GetChild(i);
			if(child.name == "Objects") {
				objectParent_ = child;
				return objectParent_;
			}
		}
		
		// まだ存在しなかったため生成して返す
		GameObject go = new GameObject("Objects");
		go.transform.parent = transform;
		objectParent_ = go.transform;
		objectParent_.localPosition = Vector3.zero;
		objectParent_.localRotation = Quaternion.identity;
		// Objects under this parent are scaled by 1/16 relative to the room; PlaceReward resets
		// localScale to one, so rewards inherit this scale.
		objectParent_.localScale = Vector3.one / 16f;
		return objectParent_;
	}
	
	// 扉の前に伸ばす
	void ExtendWallColliders()
	{
		// Measured in the integer tile-position units used below.
		const int EXCEPT_DISTANCE = 5;	// Doorから遠ざからない範囲
		var sideDoorPosList = new List<PosValue<bool>>();
		foreach(var door in doors_) {
			int doorRotation = RoomEdit.GetPlacableRotation(door.transform);
			// Only rotations 1 and 3 count as side doors; other rotations leave the walls in front
			// of them stretched.
			bool isSide = (doorRotation == 1 || doorRotation == 3);
			if(!isSide)
				continue;
			var localPos = IntVector2.FromVector3XZ(door.transform.position);
			if(doorRotation == 3) {	// Doorのスケールが反転する
				// Rotation 3 mirrors the door, so its anchor moves down by size - 1 (size 3 gives
				// y - 2).
				localPos -= new IntVector2(0, door.doorInfo.size - 1);
			}
			sideDoorPosList.Add(new PosValue<bool>(localPos.x, localPos.y, false));
		}
		System.Func<MapTile, bool> IsWallFrontOfSideDoor = (MapTile mapTile) => {
			var localPos = IntVector2.FromVector3XZ(mapTile.transform.position);
			foreach(var sideDoorPos in sideDoorPosList) {
				// A wall counts as in front when it shares the door's x and its y lies in [doorY -
				// 5, doorY]. For a door at (4, 10), walls at x 4 with y 5 to 10 match.
				bool isFront = localPos.x == sideDoorPos.x && localPos.y <= sideDoorPos.y && !(localPos.y < sideDoorPos.y - EXCEPT_DISTANCE);
				if(isFront)
					return true;
			}
			return false;
		};
		// Only WALL tiles with a child BoxCollider are changed.
		for(int i=0; i<tiles_.Count; ++i) {
			MapTile tile = tiles_[i];
			if(tile.tileInfo.type != MapTileInfo.Type.WALL)
				continue;
			
			//  ドアのほうにTileのコライダを伸ばす処理だが隠し通路への障壁となるため一部のタイルは伸ばさないようにする
			if( IsWallFrontOfSideDoor(tile) )
				continue;
			
			BoxCollider boxCol = tile.GetComponentInChildren<BoxCollider>();
			if(boxCol == null)
				continue;
			Transform trans = boxCol.transform;
			Quaternion rotation = trans.rotation;
			Quaternion invRotation = Quaternion.Inverse(rotation);
			
			// A negative X scale flips the sign of the X offset below.
			bool isNotMirrored = trans.lossyScale.x >= 0;
			
			// The collider's depth along Z after rotation is replaced by height - 16, and its
			// center shifts by half the change so one face stays where it was. For example, height
			// 48 and depth 16 give depth 32 and a center shift of 8. The absolute values keep the
			// size positive after rotating back.
			float height = boxCol.size.y;
			Vector3 rotatedSize = rotation * boxCol.size;
			float railing = Mathf.Abs(rotatedSize.z);
			float rangeToGo = height - 16f;
			
			Vector3 newColSize = rotatedSize;
			newColSize.x = Mathf.Abs(newColSize.x);
			newColSize.z = rangeToGo;
			newColSize = invRotation * newColSize;
			boxCol.size = new Vector3(Mathf.Abs(newColSize.x), Mathf.Abs(newColSize.y), Mathf.Abs(newColSize.z));
			
			float moveZ = rangeToGo - railing;
			Vector3 moveToCenter = new Vector3(0, 0, moveZ * 0.5f);
			Vector3 addDir = invRotation * moveToCenter;
			// A mirrored collider reverses local X, so the X offset is flipped to move the same
			// way.
			if(!isNotMirrored)
				addDir.x *= -1;
			boxCol.center += addDir;
		}
	}
	
	/// <summary>
	/// Turns Bounds into whole node counts relative to the room position; the casts truncate toward
	/// zero. For example, bounds x -40..40 with nodeSize 8 and the room at x 0 give width 10 and
	/// offsetX -5; 10.9 would become 10.
	/// </summary>
	void FitPathArea()
	{
		PathArea pathArea = PathArea;
		float nodeSize = pathArea.nodeSize;
		var bounds = Bounds;
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		float width = (max.x - min.x) / nodeSize;
		float height = (max.z - min.z) / nodeSize;
		Vector3 myPos = transform.position;
		var mapCenterPos = new Vector2(myPos.x, myPos.z);
		float offsetX = (min.x - mapCenterPos.x) / nodeSize;
		// The graph's Y runs opposite to world Z, so the offset is taken from max.z and negated.
		float offsetY = -(max.z - mapCenterPos.y) / nodeSize;	// Zは反対向きになるので反転
		pathArea.width = (int)width;
		pathArea.height = (int)height;
		pathArea.offsetX = (int)offsetX;
		pathArea.offsetY = (int)offsetY;
	}
	
	void CreatePathGraph()
	{
		// 経路探索のためのコライダを収集
		var colliders = new List<BoxCollider>(50);
		// Colliders attached to a Rigidbody are left out; only the rest become static obstacles.
		// This must follow ExtendWallColliders so the stretched sizes are used.
		BoxCollider[] boxColliders = roomEdit_.GetComponentsInChildren<BoxCollider>();
		foreach(var collider in boxColliders) {
			if(collider.attachedRigidbody != null)
				continue;
			colliders.Add(collider);
		}
		PathArea.AddStaticBoxColliders(colliders);
		PathArea.CreateGraph();
	}
	
	void FindDoorsAndTiles()
	{
		// Includes inactive objects and appends to the lists without clearing them; Initialize
		// calls this once.
		roomEdit_.GetComponentsInChildren<Door>(true, doors_);
		roomEdit_.GetComponentsInChildren<MapTile>(true, tiles_);
	}
	
	void FindEnemies()
	{
		// Each parent is one phase, and enemies_[i] holds that phase's enemies in step with
		// enemyParents_[i].
		enemyParents_ = roomEdit_.FindAllEnemyParents();
		enemies_.Clear();
		bosses_.Clear();
		for(int i=0; i<enemyParents_.Count; ++i) {
			Transform enemyParent = enemyParents_[i];
			var enemies = new List<Enemy>(10);
			enemyParent.GetComponentsInChildren<Enemy>(true, enemies);
			enemies_.Add(enemies);
			
			// awakeメソッドを呼ぶため一時的に有効化（ボスを検索するため）
			GameObject parentObj = enemyParent.gameObject;
			// The parent ends inactive, so a phase stays hidden until AwakeNextPhaseEnemies shows
			// it.
			parentObj.SetActive(true);
			parentObj.SetActive(false);
			
			foreach(var enemy in enemies) {
				if(enemy.classType == Enemy.ClassType.BOSS)
					bosses_.Add(enemy);
				// ステアリングにパスエリア設定（生成時にScene上の親マップから消えるので）
				var steering = enemy.GetComponent<PathSteering>();
				if(steering != null)
					steering.SetPathAreaFromParent();
			}
		}
	}
	
	void _FindStartPos()
	{
		// Null when there is no StartPos child, which makes the center searches fall back to
		// tiles.
		startPos_ = RoomEdit.GetFreePlacableParent().FindChild("StartPos");
	}
	
	// 残りの敵をすべて消す
	public void ClearEnemies()
	{
		// Jumping to Count makes HasNextPhase false and IsCurPhaseCleared true, so HasCleared
		// becomes true.
		curPhaseIdx_ = enemyParents_.Count;
		foreach(var e in enemyParents_) {
			e.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// With two phases and the index at -1, HasNextPhase is -1 &lt; 1, so it returns true. With
	/// zero phases it is -1 &lt; -1, which is false, and the room counts as cleared.
	/// </summary>
	public bool HasCleared() { return !HasNextPhase() && IsCurPhaseCleared(); }
	public bool HasNextPhase() { return curPhaseIdx_ < enemyParents_.Count - 1; }
	
	// フェーズ無視で最初のフェーズを出現させるだけ
	public void AwakeFirstEnemies()
	{
		// Only acts from the initial -1 state.
		if(curPhaseIdx_ >= 0) {
			return;
		}
		AwakeNextPhaseEnemies(false);
	}

	// 次のフェーズを出現させる
	public void AwakeNextPhaseEnemies(bool withEffect = true)
	{
		++curPhaseIdx_;
		// Clamped at Count so repeated calls past the last phase do not keep growing the index.
		if(curPhaseIdx_ >= enemyParents_.Count) {
			curPhaseIdx_ = enemyParents_.Count;
		}
		else
		{
			List<Enemy> enemies = enemies_[curPhaseIdx_];
			// 敵の覚醒
			foreach(var enemy in enemies) {
				enemy.WakeUp();
			}
			if(withEffect)
			{
				// 覚醒エフェクト
				float delay = 0f;
				foreach(var enemy in enemies)
				{
					var curTr = enemy.transform;
					EnemyAwakeEffect effect = ObjectPool.EffectObjectUtility.Spawn<EnemyAwakeEffect>(curTr.position, null, null);
					effect.Play(enemy, delay);
					// Each later enemy's effect starts up to 0.3 s after the previous one.
					delay += UnityEngine.Random.value * 0.3f;
				}
			}
			// そのフェーズの敵を配置
			Transform tr = enemyParents_[curPhaseIdx_];
			// The phase's parent becomes visible only after its enemies are woken and the effects
			// are spawned.
			tr.gameObject.SetActive(true);
		}
	}
	
	public bool IsCurPhaseCleared()
	{
		// Before the first phase and after the last one, the room counts as cleared, and an empty
		// phase is cleared too.
		if(curPhaseIdx_ < 0 || curPhaseIdx_ >= enemyParents_.Count)
			return true;
		List<Enemy> enemies = enemies_[curPhaseIdx_];
		foreach(var e in enemies) {
			if(e.Health <= 0)
				continue;
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns null outside the phase range, so callers must check.
	/// </summary>
	public List<Enemy> GetEnemiesOfCurPhase()
	{
		if(curPhaseIdx_ < 0 || curPhaseIdx_ >= enemyParents_.Count) {
			return null;
		}
		return enemies_[curPhaseIdx_];
	}
	
	// ドアを開ける
	public void OpenDoors()
	{
		// The closure shares these counters. When finished reaches started at the end of a raise
		// animation, every locker is despawned, including any that had no map entry and were
		// skipped.
		int started = 0;
		int finished = 0;
		foreach(var locker in gateLockers_) {
			if(!gateLockerActionInstanceMap_.ContainsKey(locker))
				continue;
			ActionEngine.ActionInstance inst = gateLockerActionInstanceMap_[locker];
			// Stops any running lowering animation before raising the locker to local Y -64 over
			// 0.5 s.
			inst.Kill();
			inst = ActionEngine.AE.Play(
				ActionEngine.AE.Sequence(
					locker.transform.AELocalMoveY(-16f*4, 0.5f).SetEasing(ActionEngine.Easings.QuadIn),
					ActionEngine.AE.Script(() => {
						++finished;
						if( finished >= started )
							_DestroyGateLockers();
					})
				)
			);
			++started;
			gateLockerActionInstanceMap_[locker] = inst;
		}
	}
	
	/// <summary>
	/// Kills every animation, returns the lockers to the pool and clears both collections so the
	/// next CloseDoors starts empty.
	/// </summary>
	void _DestroyGateLockers()
	{
		foreach(var pair in gateLockerActionInstanceMap_) {
			pair.Value.Kill();
		}
		gateLockerActionInstanceMap_.Clear();
		foreach(var gateLocker in gateLockers_) {
			ObjectPool.Pool.Despawn(gateLocker);
		}
		gateLockers_.Clear();
	}
	
	// ドアを閉じる
	public void CloseDoors()
	{
		// Spawns one locker per door under the door's rotation parent at local Y 64 and lowers it
		// to 0 over 0.5 s.
		for(int i=0; i<doors_.Count; ++i) {
			Door door = doors_[i];
			Transform rotationTrans = roomEdit_.GetPlacableRotationParent(door.transform);
			var gateLocker = ObjectPool.Pool.Spawn("GateLocker", true);
			gateLocker.transform.parent = rotationTrans;
			gateLocker.transform.localPosition = Vector3.zero + Vector3.up*(16f*4f);
			gateLocker.transform.localRotation = Quaternion.identity;
			gateLocker.transform.localScale = Vector3.one;
			gateLockers_.Add(gateLocker);
			// 上からドアの位置に降ろす
			ActionEngine.ActionInstance inst = ActionEngine.AE.Play(
				ActionEngine.AE.Sequence(
					gateLocker.transform.AELocalMoveY(0, 0.5f).SetEasing(ActionEngine.Easings.QuadIn)
				)
			);
			gateLockerActionInstanceMap_[gateLocker] = inst;
		}
	}

	/// <summary>
	/// Needs roomEffect_ on this room and its neighbors, so it only works after AfterInitialize.
	/// </summary>
	public void MakeBright(Vector3 origin)
	{
		// Room
		roomEffect_.Fade(origin, 100, 1);

		foreach(var neighbor in neighborRooms_) {
			// Door
			var door = neighbor.door;
			// Room
			var room = neighbor.room;
			// Finds the shared door's index in the neighbor's own list; FindIndex gives -1 if it
			// is missing.
			int doorIdxInRoom = room.NeighborRooms.FindIndex(x => x.door == door);
			room.roomEffect_.FadeDoor(origin, 100, 1);
			room.roomEffect_.SetActiveDoor(doorIdxInRoom);
		}
	}
	public void MakeDark(Vector3 origin, Room activeRoom)
	{
		// Same walk as MakeBright, but fading to 0.3.
		roomEffect_.Fade(origin, 100, 0.3f);
		
		for(int i=0; i<neighborRooms_.Count; ++i) {
			var neighbor = neighborRooms_[i];
			// Door
			var door = neighbor.door;
			// Room
			var room = neighbor.room;
			int doorIdxInRoom = room.NeighborRooms.FindIndex(x => x.door == door);
			room.roomEffect_.SetActiveDoor(doorIdxInRoom);
			room.roomEffect_.FadeDoor(origin, 100, 0.3f);
		}
	}
	
	/// <summary>
	/// Polls every 0.1 s for as long as the coroutine runs. The hero's Y is flattened to 0 to fit
	/// the bounds' Y span of -0.475 to 0.475. When expanded bounds overlap and the hero is inside
	/// this room and a neighbor, heroPresence keeps its previous value.
	/// </summary>
	System.Collections.IEnumerator CheckHeroPresence()
	{
		while(true)
		{
			var heroPos = heroTr_.position;
			heroPos.y = 0;
			bool inside = Bounds.Contains(heroPos);
			bool insideNeighbors = false;
			foreach(var neighbor in neighborRooms_) {
				var room = neighbor.room;
				if(room.Bounds.Contains(heroPos)) {
					insideNeighbors = true;
					break;
				}
			}
			bool bothInside = inside && insideNeighbors;
			if(bothInside)
			{
				// 誤検知を防ぐため少し待って再判定
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				heroPresence.Value = inside;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	
#region "Fields"
	Transform objectParent_;
	Hero hero_ = null;
	RoomEdit roomEdit_ = null;
	Transform heroTr_ = null;
	RoomManager roomManager_ = null;
	ItemManager itemManager_ = null;
	readonly List<Door> doors_ = new List<Door>(5);
	readonly List<MapTile> tiles_ = new List<MapTile>(100);
	/// <summary>
	/// Null until FindEnemies runs in Initialize.
	/// </summary>
	List<Transform> enemyParents_ = null;
	readonly List<List<Enemy>> enemies_ = new List<List<Enemy>>(10);
	readonly List<Enemy> bosses_ = new List<Enemy>(10);
	readonly List<DoorAndRoom> neighborRooms_ = new List<DoorAndRoom>(5);
	RoomEffect roomEffect_ = null;
	/// <summary>
	/// -1 means no phase has been woken; Count means all phases are done or were cleared.
	/// </summary>
	int curPhaseIdx_ = -1;
	/// <summary>
	/// Written only by CheckHeroPresence.
	/// </summary>
	public BoolReactiveValue heroPresence = false;
	List<GameObject> gateLockers_ = new List<GameObject>();
	/// <summary>
	/// Keyed by locker; it holds the animation currently running for each one.
	/// </summary>
	Dictionary<GameObject, ActionEngine.ActionInstance> gateLockerActionInstanceMap_ = new Dictionary<GameObject, ActionEngine.ActionInstance>();
	Transform startPos_ = null;
#endregion
}
