/*
 * Boots the level scene and manages which room prefabs exist in it. Start records the static
 * instance, loads saved user data, starts background audio and sets the analytics language. It
 * then loads the starting room or, in debug mode, every room id from 1 to 100. Loaded rooms are
 * kept in m_rooms keyed by id, and loadLinkRooms keeps only a base room plus up to eight linked
 * rooms, loading missing ones and destroying the rest. The hero and camera are looked up lazily
 * and cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 对应场景 level1
/// </summary>
public class Game : MonoBehaviour {

    /// <summary>
    /// Set in Start, so GetGame returns null before this object's Start has run.
    /// </summary>
    private static Game game = null;

    [Header("是否加载全部地图（用于调试）：")]
    public bool isLoadAll = false;
    [Header("地图默认包含的房间列表")]
    public List<int> mapRooms = new List<int>();
    [Header("出生房间（用于调试，优先级高于存档房间）")]
    public int firstRoom;

    private CameraFollow cameraFollow;
    private Hero hero;
    public static StartSource startSource;

    // 按房间id排序的房间队列
    private SortedList m_rooms = new SortedList();

    private void Start()
    {
        game = this;
        UserInfo.getIns().LoadData();
        AudioCtrl.Ins.PlayBGM(AudioVar.Ins.bgWind, AudioVar.Ins.bgWindVol);

        // 初始化友盟国际化
        YUtil.SetLanguage(GetLanguage(SystemLanguage.Chinese));

        if (isLoadAll)
            loadAllRooms();
        else
            startGame();
    }

    /// <summary>
    /// Times a synchronous load of every asset under Prefabs/Rooms and logs the elapsed
    /// milliseconds.
    /// </summary>
    private void loadAllRes()
    {
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
        watch.Start();
        Resources.LoadAll("Prefabs/Rooms");
        watch.Stop();
        string msg = string.Format("total time: {0} ms", watch.ElapsedMilliseconds);
        Debug.Log(msg);
    }

    // 所有房间都生成，房间布局测试用
    private void loadAllRooms()
    {
        startGame();

        // Ids with no prefab give null, and ids already loaded by startGame are skipped, so gaps
        // in 1 to 100 do no harm.
        for (int i = 1; i <= 100; ++i)
        {
            loadNoRepeatRoom(i);
        }

        // 打印每个宝箱的id和物品id
        foreach (var item in m_rooms.Values)
        {
            (item as Room).PrintChestsInfo();
        }
    }

    // 游戏开始，开始加载第一个、第二个房间，及第一个房间的连接房间
    private void startGame()
    {
        // With firstRoom at 0, that fallback step returns null, because loadNoRepeatRoom ignores
        // ids of 0 or less; the saved room is tried next.
        if (YUtil.isGameTest)
        {
            firstRoom = 0;
        }
        // The start room is chosen by fallback: teleport target, then firstRoom, then the saved
        // room, then room 1. Each step runs only if the previous one produced no room.
        int roomId = YUtil.teleportRoomId;
        Room room = loadNoRepeatRoom(roomId);
        // Cleared after one use, so later starts don't reuse the teleport target unless it is set
        // again.
        YUtil.teleportRoomId = 0;

        if (room == null)
        {
            roomId = firstRoom;
            room = loadNoRepeatRoom(roomId);
        }
        if (room == null)
        {
            roomId = UserInfo.getIns().GetArchiveRoomId();
            room = loadNoRepeatRoom(roomId);
        }
        if (room == null)
        {
            roomId = 1;
            room = loadNoRepeatRoom(roomId);
        }

        if (room != null)
        {
            // 加载当前房间的连接房间
            loadLinkRooms(room);

            // 把主角移到火把位置
            Transform torch = room.transform.Find("torch");
            // If the room has no child named torch and isn't room 1, the hero keeps its current
            // position.
            Vector3 pos = getHero().transform.position;
            if (torch != null)
            {
                // The hero is placed 0.6 units below the torch. If there is no torch the hero is
                // not moved, but the start event is still logged.
                pos = torch.position - new Vector3(0f, 0.6f, 0f);
            }
            // 第一个房间特殊处理，因为第一个房间没有火把做移动位置
            if (roomId == 1)
            {
                // Room 1 always uses its startPoint child, even when a torch was found.
                pos = room.transform.Find("startPoint").position;
            }
            getHero().transform.position = pos;

            var param = new Dictionary<string, string>();
            // The analytics event records how the game was started, the room as its prefab name
            // (for example "room12"), and current HP.
            param["startSource"] = startSource.ToString();
            param["startRoom"] = "room" + roomId;
            param["hp"] = UserInfo.getIns().GetHP().ToString();
            Umeng.Analytics.Event("Hero_Start_Game", param);
        }
    }

    public static Game GetGame()
    {
        return game;
    }

    void Awake()
    {
        // Caps the frame rate at 60 before any Start runs.
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update () {
		
	}

    // 加载与baseRoom链接的房间，没加载的加载进来，不用的删掉
    public void loadLinkRooms(Room baseRoom)
    {
        if (baseRoom == null)
        {
            Debug.LogError("Game.loadLinkRooms baseRoom is null !!!");
            return;
        }

        // Link slots of 0 or less are skipped by loadNoRepeatRoom, and links that are already
        // loaded are left as they are.
        loadNoRepeatRoom(baseRoom.linkRoom1);
        loadNoRepeatRoom(baseRoom.linkRoom2);
        loadNoRepeatRoom(baseRoom.linkRoom3);
        loadNoRepeatRoom(baseRoom.linkRoom4);
        loadNoRepeatRoom(baseRoom.linkRoom5);
        loadNoRepeatRoom(baseRoom.linkRoom6);
        loadNoRepeatRoom(baseRoom.linkRoom7);
        loadNoRepeatRoom(baseRoom.linkRoom8);

        // 把不是baseRoom的所有link的房间删掉
        for (int i = m_rooms.Count - 1; i >= 0; --i)
        {
            // The loop walks backwards so that RemoveAt(i) only shifts entries already visited.
            // Example: with rooms 3, 4, 5 and 6 loaded and base 5 linking to 4 and 6, only room 3
            // is destroyed and removed.
            var room = (Room)m_rooms.GetByIndex(i);
            var roomId = room.m_info.roomId;
            if (roomId != baseRoom.m_info.roomId &&
                roomId != baseRoom.linkRoom1 &&
                roomId != baseRoom.linkRoom2 &&
                roomId != baseRoom.linkRoom3 &&
                roomId != baseRoom.linkRoom4 &&
                roomId != baseRoom.linkRoom5 &&
                roomId != baseRoom.linkRoom6 &&
                roomId != baseRoom.linkRoom7 &&
                roomId != baseRoom.linkRoom8)
            {
                // The GameObject is destroyed and its entry is removed together, which keeps
                // m_rooms matching the scene.
                GameObject.Destroy(room.gameObject);
                m_rooms.RemoveAt(i);
            }
        }
    }

    // 加载指定id的房间
    private Room loadNoRepeatRoom(int roomId)
    {
        Room room = null;
        // Returns null for ids of 0 or less, for ids already in m_rooms, and for ids with no
        // prefab, so null doesn't mean the room is absent from the scene. Only newly created rooms
        // are added.
        if (roomId > 0 && !m_rooms.Contains(roomId))
        {
            room = loadRoom(roomId);
            if (room != null)
            {
                m_rooms.Add(roomId, room);
            }            
        }
        return room;
    }

    //生成指定id的房间
    private Room loadRoom(int roomId)
    {
        // Prefabs are found by name under Resources/Prefabs/Rooms, so id 7 loads "room7";
        // Resources.Load returns null when there is no such asset.
        var roomPrefeb = Resources.Load("Prefabs/Rooms/room" + roomId);
        Room room = null;
        if (roomPrefeb != null)
        {
            var go = (GameObject)Instantiate(roomPrefeb);
            room = go.GetComponent<Room>();
            room.setRoomInfo(roomId);
        }
        return room;
    }

    #region 取得地图对象
    public CameraFollow getCameraFollow()
    {
        // Unity's object truth test also treats a destroyed component as false, so the search runs
        // again after the cached object is destroyed.
        if (!cameraFollow)
        {
            cameraFollow = FindObjectOfType<CameraFollow>();
        }
        return cameraFollow;
    }

    public Hero getHero()
    {
        if (!hero)
        {
            // FindObjectOfType scans the scene, so the cached reference avoids repeating that
            // search on every call.
            hero = FindObjectOfType<Hero>();
        }
        return hero;
    }
    #endregion

    #region 国际化多语言设置
    /// <summary>
    /// 根据不同的 SystemLanguage 获取 不同的 UM_ 的语言环境 key
    /// </summary>
    private static string GetLanguage(SystemLanguage language)
    {
        // Listed languages without their own key map to "English". Any SystemLanguage value not
        // listed here, such as Hungarian, falls through to "Chinese".
        switch (language)
        {
            case SystemLanguage.Afrikaans:
            case SystemLanguage.Arabic:
            case SystemLanguage.Basque:
            case SystemLanguage.Belarusian:
            case SystemLanguage.Bulgarian:
            case SystemLanguage.Catalan:
                return "English";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                return "Chinese";
            case SystemLanguage.Czech:
            case SystemLanguage.Danish:
            case SystemLanguage.Dutch:
            case SystemLanguage.English:
            case SystemLanguage.Estonian:
            case SystemLanguage.Faroese:
            case SystemLanguage.Finnish:
                return "English";
            case SystemLanguage.French:
                return "French";
            case SystemLanguage.German:
                return "German";
            case SystemLanguage.Greek:
            case SystemLanguage.Hebrew:
            case SystemLanguage.Icelandic:
            case SystemLanguage.Indonesian:
                return "English";
            case SystemLanguage.Italian:
                return "Italy";
            case SystemLanguage.Japanese:
                return "Japanese";
            case SystemLanguage.Korean:
                return "Korea";
            case SystemLanguage.Latvian:
            case SystemLanguage.Lithuanian:
            case SystemLanguage.Norwegian:
            case SystemLanguage.Polish:
            case SystemLanguage.Portuguese:
            case SystemLanguage.Romanian:
                return "English";
            case SystemLanguage.Russian:
                return "Russi";
            case SystemLanguage.SerboCroatian:
            case SystemLanguage.Slovak:
            case SystemLanguage.Slovenian:
                return "English";
            case SystemLanguage.Spanish:
                return "Spanish";
            case SystemLanguage.Swedish:
            case SystemLanguage.Thai:
            case SystemLanguage.Turkish:
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Unknown:
            case SystemLanguage.Vietnamese:
                return "English";
        }

        return "Chinese";
    }
    #endregion
}
