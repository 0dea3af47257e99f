/*
 * Builds and runs the scrolling track. Init subscribes to game state changes, moves ObsParent to
 * PlayerPoint and records the player's start, and it has to run before InitGameMap, which lays out
 * map pieces, obstacles and distance markers. While the actor is in Run, each frame moves the
 * MapArray pieces by a negative step, and the other piece is leapfrogged ahead once the player
 * nears the current piece's end. Obstacles take one free cell each in a grid that spans MinXRange
 * to MaxXRange across and each data entry's distance band along z. The golden pass refills a z
 * window with golden obstacles, and the End state despawns everything spawned.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using static TaskManager;
using UnityEngine;

public class MapControl : SingletonMono<MapControl> {
    [Header("单个地图长度")]
    public float MapItemLength = 35;
    [Header("地图列表")]
    public MapItem[] MapArray = new MapItem[2];
    /// <summary>
    /// Target cell width on x and depth along z; each grid stretches the depth so that whole rows
    /// fill its band exactly.
    /// </summary>
    public Vector2 CellSize = new Vector2(0.9f, 1);

    public Transform PlayerPoint;
    public Transform ResultPoint;
    [Header("障碍点")]
    public Transform ObsParent;
    [Header("X轴边缘")]
    public Transform MinXRange;
    [Header("X轴边缘")]
    public Transform MaxXRange;
    public GameObject GuideAnimationParent;
    public Transform SceneParent;

    /// <summary>
    /// Working copy of CellSize whose y is overwritten each time a grid is built, so CellSize
    /// itself stays unchanged.
    /// </summary>
    private Vector2 cellSize;
    private Vector3 PlayerStartPos;
    /// <summary>
    /// Obstacles still in play; entries leave on trigger, when cleared for a golden window, or at
    /// game end.
    /// </summary>
    private List<ObsBase> listAllObs = new List<ObsBase>();
    /// <summary>
    /// Scene pieces spawned by LoadMap, kept so that OnGameEnd can despawn them.
    /// </summary>
    private List<Transform> listMap = new List<Transform>();
    private List<PromptItem> listDis = new List<PromptItem>();
    private ObsDataModule obsDataModule;
    private int maxDistance;
    private TaskState taskResultTween;
    /// <summary>
    /// Placement grids keyed by map data ID; a cell's isSelect marks it as taken so that two
    /// obstacles don't share it.
    /// </summary>
    private Dictionary<int, List<RangeInfo>> dicRange = new Dictionary<int, List<RangeInfo>>();
    public void Init() {
        EventManager.Add(EventNames.OnGameStateChange, OnGameStateChange);
        // ObsParent is moved to PlayerPoint before any obstacle is spawned under it.
        ObsParent.position = PlayerPoint.position;
        PlayerControl.Instance.Init();
        // LoadDistanceItem measures its markers from this recorded start.
        PlayerStartPos = PlayerPoint.position;
    }

    /// <summary>
    /// Returns the first MapArray piece whose IsCurrMap result equals the argument: true finds the
    /// piece under the player and false finds another one. Returns null when none match.
    /// </summary>
    private MapItem GetMapItem(bool isCurrMap) {
        for (int i = 0; i < MapArray.Length; i++) {
            if (IsCurrMap(MapArray[i]) == isCurrMap) {
                return MapArray[i];
            }
        }
        return null;
    }

    protected override void Update() {
        base.Update();
        CheckSceneScroll();
        if (PlayerPoint != null && PlayerControl.Instance.ActorState == ActorState.Run) {
            MapItem map = GetMapItem(true);
            Vector3 npos = map.transform.position;
            float dForward = GetPlayerByMapDistance(map, true);
            // Once 105 units or less remain to the current piece's end, the other piece is set to
            // the current piece's z plus MapItemLength. For example, a current piece at z 0 with
            // length 35 puts the other at z 35; this repeats every Run frame while the condition
            // holds.
            if (dForward <= 105f) {
                float z = npos.z + MapItemLength;
                MapItem newItem = GetMapItem(false);
                newItem.SetPosition(z);
            }
        }
        // The golden view shows only once, because the flag is cleared the first time PlayerPoint
        // z falls below GoldenEndZ + 20. For example, GoldenEndZ 40 triggers it below z 60.
        if (PlayerControl.Instance.IsGoldenReward) {
            if (PlayerPoint.position.z < GoldenEndZ + 20) {
                PlayerControl.Instance.IsGoldenReward = false;
                UIManager.getInstance.GetView<BattleUI>().ShowGoldenView();
            }
        }
    }
    /// <summary>
    /// The ground moves toward the player rather than the player moving, and only while the actor
    /// is in Run, its idle state.
    /// </summary>
    private void CheckSceneScroll() {
        // The step is ActorRunSpeed times the frame time, negated. For example, speed 20 at 0.05 s
        // gives −1 unit this frame.
        float m_speed = 0;
        ActorState pState = PlayerControl.Instance.ActorState;
        if (pState == ActorState.Run) {
            m_speed = PlayerControl.Instance.ActorRunSpeed * Time.deltaTime * -1;
            for (int i = 0; i < MapArray.Length; i++) {
                MapArray[i].Move(m_speed);
            }
        }
    }
    /// <summary>
    /// isForward picks the distance to the piece's end point, otherwise to its start point; always
    /// non-negative.
    /// </summary>
    private float GetPlayerByMapDistance(MapItem map, bool isForward) {
        float d = 0;
        if (isForward) {
            d = Mathf.Abs(PlayerPoint.position.z - map.EndPoint.position.z);
        }
        else {
            d = Mathf.Abs(PlayerPoint.position.z - map.StartPoint.position.z);
        }
        return d;
    }
    /// <summary>
    /// The range is start-inclusive and end-exclusive, so a player exactly on a piece's EndPoint z
    /// doesn't count as on that piece.
    /// </summary>
    private bool IsCurrMap(MapItem map) {
        if (PlayerPoint.position.z >= map.StartPoint.position.z && PlayerPoint.position.z < map.EndPoint.position.z) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Looked up once from DataModuleManger and then cached.
    /// </summary>
    public ObsDataModule ObsDataModule {
        get {
            if (obsDataModule == null) {
                obsDataModule = DataModuleManger.GetDataModule<ObsDataModule>();
            }
            return obsDataModule;
        }
    }
    public void InitGameMap() {
        LoadMap();
        LoadObs();
        LoadDistanceItem();
    }

    private void LoadObs() {
        // Frees every cell of every cached grid so that a new run can reuse all positions.
        foreach (var key in dicRange) {
            for (int i = 0; i < key.Value.Count; i++) {
                key.Value[i].isSelect = false;
            }
        }

        // Stored before placement because GetObsRandomPos clamps each band's far edge to this
        // value.
        maxDistance = PlayerInfo.MaxDistance;
        List<MapDataItem> mapItems = DataModuleManger.GetDataModule<MapDataModulle>().GetDataArray(maxDistance);
        List<ObsDataItem> items = null;
        for (int i = 0; i < mapItems.Count; i++) {
            MapDataItem dataItem = mapItems[i];
            //金币区域生成的障碍总数限制
            int gNum = UnityEngine.Random.Range(dataItem.GoldenTotalRange[0], dataItem.GoldenTotalRange[1]);
            if (gNum > dataItem.DataTemp.Density) {
                gNum = (int)dataItem.DataTemp.Density;
            }
            List<ObsBase> gobsItems = new List<ObsBase>();
            // GetObsInfo pairs an obstacle category with how many to spawn; each one gets a random
            // data item of that category and its own grid cell.
            foreach (var key in dataItem.GetObsInfo()) {
                for (int n = 0; n < key.Value; n++) {
                    items = ObsDataModule.GetDataArray(key.Key);
                    //障碍类别里面随机一个
                    int rindex = UnityEngine.Random.Range(0, items.Count);
                    ObsDataItem odata = items[rindex];
                    ObsBase obsItem = PoolManager.Spawn<ObsBase>(odata.DataTemp.PrefabName, GameConfig.ObsPrefabPath, Vector3.zero, ObsParent);
                    Vector3 prefabPos = GetObsRandomPos(dataItem, obsItem);
                    obsItem.transform.localPosition = prefabPos;
                    obsItem.transform.localRotation = Quaternion.identity;
                    obsItem.Init(odata);
                    listAllObs.Add(obsItem);
                    gobsItems.Add(obsItem);
                }
            }
            List<ObsBase> tempgoldItems = new List<ObsBase>();
            //设置金币物体
            for (int l = 0; l < gNum; l++) {
                int gIndex = UnityEngine.Random.Range(0, gobsItems.Count);
                tempgoldItems.Add(gobsItems[gIndex]);
                gobsItems.RemoveAt(gIndex);
            }
            for (int l = 0; l < tempgoldItems.Count; l++) {
                tempgoldItems[l].IsGolden = true;
            }
        }
        items = null;
    }
    /// <summary>
    /// Builds or reuses the grid for this entry's band, then claims one random free cell. It
    /// returns a random point in that cell, inset by half the collider's size.x on x and its size.y
    /// on z, or Vector3.zero when every cell is taken.
    /// </summary>
    private Vector3 GetObsRandomPos(MapDataItem mapData, ObsBase obsItem) {
        List<RangeInfo> dataR;
        if (dicRange.ContainsKey(mapData.DataTemp.ID)) {
            dataR = dicRange[mapData.DataTemp.ID];
        }
        else {
            cellSize = CellSize;
            float max = mapData.DataTemp.MaxDistance;
            float min = mapData.DataTemp.MinDistance;
            dataR = new List<RangeInfo>();
            // The band's far edge is clamped to maxDistance for this call, and a clamped grid is
            // not cached by the check below.
            if (max > maxDistance) {//强制修改值
                max = maxDistance;
            }
            float mrange = max - min;//两个区间
            // The row count is the band depth divided by the target depth, truncated, and the
            // depth is then stretched to fit. For example, a band from 10 to 30.5 gives 20 rows of
            // 1.025.
            int mline = (int)(mrange / cellSize.y);
            cellSize.y = mrange / mline;
            int hline = (int)((MaxXRange.position.x - MinXRange.position.x) / cellSize.x);
            int total = mline * hline;
            // Cells run row-major, with column i % hline and row i / hline. With 5 columns of 0.9,
            // cell 7 in the example above spans x MinX+1.8 to MinX+2.7 and z actor+11.025 to
            // actor+12.05.
            for (int i = 0; i < total; i++) {
                RangeInfo info = new RangeInfo();
                info.index = i;
                float minX = MinXRange.position.x + cellSize.x * (i % hline);
                float maxX = MinXRange.position.x + cellSize.x * (i % hline + 1);
                // Z bounds start from the actor's world z at the moment the grid is built.
                float minZ = PlayerControl.Instance.Actor.transform.position.z + min + cellSize.y * (i / hline);
                float maxZ = PlayerControl.Instance.Actor.transform.position.z + min + cellSize.y * (i / hline + 1);
                info.minPos = new Vector2(minX, minZ);
                info.maxPos = new Vector2(maxX, maxZ);
                dataR.Add(info);
            }
            // Only unclamped grids go into dicRange; a clamped grid is rebuilt on every call, so
            // its isSelect marks don't carry over to the next obstacle.
            if (maxDistance >= mapData.DataTemp.MaxDistance) {
                dicRange[mapData.DataTemp.ID] = dataR;
            }
        }

        List<RangeInfo> noSelect = new List<RangeInfo>();
        for (int i = 0; i < dataR.Count; i++) {
            if (!dataR[i].isSelect) {
                noSelect.Add(dataR[i]);
            }
        }
        if (noSelect.Count > 0) {
            int index = UnityEngine.Random.Range(0, noSelect.Count);
            noSelect[index].isSelect = true;
            float xPos = UnityEngine.Random.Range(noSelect[index].minPos.x + 0.5f * obsItem.Collider.size.x, noSelect[index].maxPos.x - 0.5f * obsItem.Collider.size.x);
            float zPos = UnityEngine.Random.Range(noSelect[index].minPos.y + 0.5f * obsItem.Collider.size.y, noSelect[index].maxPos.y - 0.5f * obsItem.Collider.size.y);
            return new Vector3(xPos, 0, zPos);
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Removes only the first matching entry and then stops; the obstacle itself is not despawned
    /// here.
    /// </summary>
    public void OnTriggerObs(ObsBase obs) {
        for (int i = 0; i < listAllObs.Count; i++) {
            if (obs == listAllObs[i]) {
                listAllObs.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Only the End state does anything; other state changes are ignored.
    /// </summary>
    private void OnGameStateChange(object v) {
        if (GameManager.Instance.GameState == GameState.End) {
            OnGameEnd();
        }
    }
    /// <summary>
    /// Despawns obstacles, map pieces and distance markers and empties their lists, so the next
    /// InitGameMap starts from nothing.
    /// </summary>
    private void OnGameEnd() {
        for (int i = 0; i < listAllObs.Count; i++) {
            listAllObs[i].OnDes();
        }
        listAllObs.Clear();
        for (int i = 0; i < listMap.Count; i++) {

            PoolManager.Despawn(listMap[i].gameObject);
        }
        listMap.Clear();
        for (int i = 0; i < listDis.Count; i++) {
            PoolManager.Despawn(listDis[i].gameObject);
        }
        listDis.Clear();
    }
    /// <summary>
    /// 需要生成的地图数量，动态生成端节省内存
    /// </summary>
    private void LoadMap() {
        // The loop runs while i is below MaxDistance / MapItemLength + 1. For example, 100 / 35 +
        // 1 ≈ 3.86 spawns 4 pieces.
        float divide = PlayerInfo.MaxDistance / MapItemLength + 1;
        for (int i = 0; i < divide; i++) {
            Transform mapItem = PoolManager.Spawn<Transform>("Scene", GameConfig.ScenePath, Vector3.zero, SceneParent);
            Vector3 sPos;
            // The first piece sits one length beyond the MapArray piece not under the player; each
            // later piece sits one length beyond the previous spawn.
            if (i == 0) {
                MapItem m1 = GetMapItem(false);
                sPos = m1.transform.position;
            }
            else {
                Transform m1 = listMap[i - 1];
                sPos = m1.position;
            }
            mapItem.position = new Vector3(sPos.x, sPos.y, sPos.z + MapItemLength);
            listMap.Add(mapItem);
        }
    }
    /// <summary>
    /// The window runs from 10 units behind PlayerPoint to GoldenTotalRefreshRange further back.
    /// Obstacles inside it are despawned, then GoldenRefreshTotal golden obstacles of data obsId
    /// fill a fresh grid there. For example, player z 100 with range 50 gives start 90 and end 40.
    /// </summary>
    public void LoadGoldenReward(int obsId) {
        int refreshTotal = PlayerControl.Instance.GoldenRefreshTotal;
        ObsDataItem itemdata = this.ObsDataModule.GetData(obsId);
        this.GoldenStartZ = PlayerPoint.position.z - 10;
        this.GoldenEndZ = this.GoldenStartZ - PlayerControl.Instance.GoldenTotalRefreshRange;
        // Walks backward so that RemoveAt doesn't shift the entries still to be visited.
        for (int i = listAllObs.Count - 1; i >= 0; i--) {
            if (listAllObs[i].transform.position.z >= GoldenEndZ
                && listAllObs[i].transform.position.z <= GoldenStartZ)
            {
                listAllObs[i].OnDes();
                listAllObs.RemoveAt(i);
            }
        }
        List<RangeInfo> listRange = GetListGoldenRange(GoldenStartZ, GoldenEndZ);
        for (int i = 0; i < refreshTotal; i++) {
            ObsBase obsItem = PoolManager.Spawn<ObsBase>(itemdata.DataTemp.PrefabName, GameConfig.ObsPrefabPath, Vector3.zero, ObsParent);
            Vector3 prefabPos = GetGoldenObsRandomPos(listRange, obsItem);
            obsItem.transform.localPosition = prefabPos;
            obsItem.transform.localRotation = Quaternion.identity;
            obsItem.Init(itemdata);
            // Set after Init, because Init resets IsGolden to false.
            obsItem.IsGolden = true;
            listAllObs.Add(obsItem);
        }

    }


    float GoldenStartZ;
    float GoldenEndZ;
    /// <summary>
    /// Same row-major grid as GetObsRandomPos, but z rises from end and nothing is cached, so each
    /// golden pass starts with every cell free.
    /// </summary>
    private List<RangeInfo> GetListGoldenRange(float start, float end) {
        cellSize = CellSize;
        float mrange = start - end;
        float hrange = MaxXRange.position.x - MinXRange.position.x;

        int mline = (int)(mrange / cellSize.y);
        int hline = (int)(hrange / cellSize.x);
        cellSize.y = mrange / mline;
        int total = mline * hline;
        List<RangeInfo> dataR = new List<RangeInfo>();
        for (int i = 0; i < total; i++) {
            RangeInfo info = new RangeInfo();
            info.index = i;
            float minX = MinXRange.position.x + cellSize.x * (i % hline);
            float maxX = MinXRange.position.x + cellSize.x * (i % hline + 1);
            float minZ = end + cellSize.y * (i / hline);
            float maxZ = end + cellSize.y * (i / hline + 1);
            info.minPos = new Vector2(minX, minZ);
            info.maxPos = new Vector2(maxX, maxZ);
            dataR.Add(info);
        }
        return dataR;
    }
    private Vector3 GetGoldenObsRandomPos(List<RangeInfo> list, ObsBase obsItem) {
        List<RangeInfo> listNo = new List<RangeInfo>();
        for (int i = 0; i < list.Count; i++) {
            if (!list[i].isSelect) {
                listNo.Add(list[i]);
            }
        }
        // With no free cell left, the pick is made from the whole list, so obstacles share cells
        // once refreshTotal exceeds the cell count.
        int count = listNo.Count == 0 ? list.Count : listNo.Count;
        int rindex = UnityEngine.Random.Range(0, count);
        RangeInfo info = listNo.Count == 0 ? list[rindex] : listNo[rindex];
        info.isSelect = true;
        float xPos = UnityEngine.Random.Range(info.minPos.x + 0.5f * obsItem.Collider.size.x, info.maxPos.x - 0.5f * obsItem.Collider.size.x);
        float zPos = UnityEngine.Random.Range(info.minPos.y + 0.5f * obsItem.Collider.size.y, info.maxPos.y - 0.5f * obsItem.Collider.size.y);
        return new Vector3(xPos, 0, zPos);
    }
    private void LoadDistanceItem() {
        // Places one marker per 250 units, and integer division drops the remainder. For example,
        // 1000 gives markers at 250, 500, 750 and 1000, while 900 gives three.
        int count = PlayerInfo.MaxDistance / 250;
        Color color = GameTool.HexToColor("8B8880FF");
        for (int i = 0; i < count; i++) {
            int v = (i + 1) * 250;
            PromptItem.PromptData data = new PromptItem.PromptData("-" + v + "m-", false, 100, color);
            Vector3 pos = PlayerStartPos + Vector3.forward * v;
            // Markers are pinned at y 1 and rotated 90° on x so they lie flat.
            pos = new Vector3(pos.x, 1, pos.z);
            PromptItem item = PromptItem.Show(pos, null, Quaternion.Euler(new Vector3(90, 0, 0)), data, 0.02f);
            listDis.Add(item);
        }

    }
    /// <summary>
    /// One placement cell; minPos and maxPos hold the x and z corners, with z stored in each
    /// Vector2's y.
    /// </summary>
    class RangeInfo {
        public int index = 0;
        public bool isSelect;
        public Vector2 minPos;
        public Vector2 maxPos;
    }
}
