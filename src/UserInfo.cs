/*
 * Holds the player's progress in one lazily created instance and persists it in two places: scalar
 * values and the map-room list go to PlayerPrefs, while per-room RoomInfo records go as JSON to
 * RoomInfo.txt under persistentDataPath. LoadData must run before the getters are useful; until
 * then every count is 0 and both lists are null. Most changers only touch memory and reach disk on
 * the next SaveData, except positive torch, life and reel changes with their flag set, and the
 * mute toggle, which write their key at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomInfoList
{
    /// <summary>
    /// JsonUtility needs a serializable class at the top level, so the list is wrapped.
    /// </summary>
    public List<RoomInfo> _infoList = new List<RoomInfo>();
}

[Serializable]
public class RoomsInMap
{
    public List<int> mapRooms = new List<int>();
}

// 管理游戏数据
// 数据层单例
public class UserInfo
{
    private static UserInfo m_userInfo = null;
    private string TAG = "UserInfo.";
    
    /// <summary>
    /// A field initializer, so the path is fixed when getIns first builds the instance.
    /// </summary>
    private string filePath = Application.persistentDataPath + "/RoomInfo.txt";

    private int m_hp;
    private int m_hpMax;
    private int m_savedRoomId;
    private int m_torchNum;
    private int m_life;
    private int m_key;
    private int m_map;
    private int m_reel;
    private bool m_isDoubleJump;
    private bool m_isTeleport;
    private bool m_isMuteAudio;

    private RoomsInMap m_roomsInMap;
    public Room currentRoom;

    // 房间状态序列化
    private RoomInfoList m_roomInfo;

    // 单例模式，由于加载存储顺序等关系，最好采用显式创建对象；
    public static UserInfo getIns()
    {
        // The first call creates an empty instance; data appears only after LoadData.
        if (m_userInfo == null) {
            m_userInfo = new UserInfo();
        }
        return m_userInfo;
    }
    
    // key名字
    private string Key_Hp = "Key_Hp";
    private string Key_HpMax = "Key_HpMax";
    private string Key_SavedRoomId = "Key_SavedRoomId";
    private string Key_Torch = "Key_Torch";
    private string Key_Life = "Key_Life";
    private string Key_Key = "Key_Key";
    private string Key_Map = "Key_Map";
    private string Key_DoubleJump = "Key_DoubleJump";
    private string Key_Teleport = "Key_Teleport";
    private string Key_Reel = "Key_Reel";
    private string Key_RoomsInMap = "Key_RoomsInMap";
    private string Key_MuteAudio = "Key_MuteAudio";

    public void LoadData()
    {
        // LoadUserInfo may call Game.GetGame() to seed the map rooms when none are stored.
        LoadUserInfo();
        LoadRoomInfo();
    }

    public void SaveData()
    {
        SaveUserInfo();
        SaveRoomInfo();
    }

    public void DeletData()
    {
        DeleteUserInfoKey();
        DeleteRoomInfo();
    }

    private void LoadUserInfo()
    {
        // Defaults apply only when a key is missing, e.g. a fresh install starts with 3 of 3 HP,
        // 20 torches and 5 lives.
        m_hp = PlayerPrefs.GetInt(Key_Hp, 3);
        m_hpMax = PlayerPrefs.GetInt(Key_HpMax, 3);
        m_torchNum = PlayerPrefs.GetInt(Key_Torch, 20);
        m_savedRoomId = PlayerPrefs.GetInt(Key_SavedRoomId, 0);
        m_key = PlayerPrefs.GetInt(Key_Key, 0);
        m_life = PlayerPrefs.GetInt(Key_Life, 5);
        m_map = PlayerPrefs.GetInt(Key_Map, 0);
        m_reel = PlayerPrefs.GetInt(Key_Reel, 0);
        // Booleans are stored as 0/1 ints; any nonzero value reads as true.
        m_isDoubleJump = (PlayerPrefs.GetInt(Key_DoubleJump, 0) == 0) ? false : true;
        m_isTeleport = (PlayerPrefs.GetInt(Key_Teleport, 0) == 0) ? false : true;
        m_isMuteAudio = (PlayerPrefs.GetInt(Key_MuteAudio, 0) == 0) ? false : true;

        // Reset to null first so RoomsInMapAdd builds a fresh list instead of appending to one
        // from an earlier load.
        m_roomsInMap = null;
        string jsonStr = PlayerPrefs.GetString(Key_RoomsInMap, string.Empty);
        if (jsonStr != string.Empty) {
            m_roomsInMap = JsonUtility.FromJson<RoomsInMap>(jsonStr);
        } else {
            // An empty stored string counts as missing, and SaveUserInfo writes one when the list
            // is null, so that case reseeds from Game's map rooms on the next load.
            RoomsInMapAdd(Game.GetGame().mapRooms);
        }
    }

    private void SaveUserInfo()
    {
        PlayerPrefs.SetInt(Key_Hp, m_hp);
        PlayerPrefs.SetInt(Key_HpMax, m_hpMax);
        PlayerPrefs.SetInt(Key_Torch, m_torchNum);
        PlayerPrefs.SetInt(Key_SavedRoomId, m_savedRoomId);
        PlayerPrefs.SetInt(Key_Key, m_key);
        PlayerPrefs.SetInt(Key_Life, m_life);
        PlayerPrefs.SetInt(Key_Map, m_map);
        PlayerPrefs.SetInt(Key_Reel, m_reel);
        PlayerPrefs.SetInt(Key_DoubleJump, (m_isDoubleJump) ? 1 : 0);
        PlayerPrefs.SetInt(Key_Teleport, (m_isTeleport) ? 1 : 0);
        PlayerPrefs.SetInt(Key_MuteAudio, (m_isMuteAudio) ? 1 : 0);

        string jsonStr = (m_roomsInMap == null) ? string.Empty : JsonUtility.ToJson(m_roomsInMap);
        PlayerPrefs.SetString(Key_RoomsInMap, jsonStr);
        // Flushes the keys above; SaveRoomInfo writes the room file separately.
        PlayerPrefs.Save();
    }

    private void DeleteUserInfoKey()
    {
        PlayerPrefs.DeleteKey(Key_Hp);
        PlayerPrefs.DeleteKey(Key_HpMax);
        PlayerPrefs.DeleteKey(Key_Torch);
        PlayerPrefs.DeleteKey(Key_SavedRoomId);
        PlayerPrefs.DeleteKey(Key_Key);
        PlayerPrefs.DeleteKey(Key_Life);
        PlayerPrefs.DeleteKey(Key_Map);
        PlayerPrefs.DeleteKey(Key_Reel);
        PlayerPrefs.DeleteKey(Key_DoubleJump);
        PlayerPrefs.DeleteKey(Key_Teleport);
        PlayerPrefs.DeleteKey(Key_MuteAudio);
        PlayerPrefs.DeleteKey(Key_RoomsInMap);
        // Also clears the key StartRoom keeps its state under.
        PlayerPrefs.DeleteKey(StartRoom.Key_StartRoomState);
        PlayerPrefs.Save();
    }

    public void HPChange(int delta)
    {
        // Clamped to 0..m_hpMax; e.g. hp 2, max 3 and delta +5 give 7, stored as 3.
        m_hp += delta;
        if (m_hp < 0) {
            m_hp = 0;
        }
        if (m_hp > m_hpMax) {
            m_hp = m_hpMax;
        }
    }

    public int GetHP()
    {
        return m_hp;
    }

    public void HPMaxAdd()
    {
        m_hpMax += 1;
    }

    public int GetHPMax()
    {
        return m_hpMax;
    }

    public void TorchNumChange(int delta, bool isIAP = false)
    {
        // Clamped at 0: 0 torches with delta -1 stay 0. Only a positive delta with isIAP writes
        // the key at once, so spending waits for SaveData.
        m_torchNum += delta;
        if (m_torchNum < 0) {
            m_torchNum = 0;
        }
        if (delta > 0 && isIAP) {
            PlayerPrefs.SetInt(Key_Torch, m_torchNum);
            PlayerPrefs.Save();
        }
    }

    public int GetTorchNum()
    {
        return m_torchNum;
    }

    public void ArchiveRoomIdChange(int roomId)
    {
        m_savedRoomId = roomId;
    }

    public int GetArchiveRoomId()
    {
        return m_savedRoomId;
    }

    public void KeyNumChange(int delta)
    {
        m_key += delta;
        if (m_key < 0) {
            m_key = 0;
        }
    }

    public int GetKeyNum()
    {
        return m_key;
    }

    public void LifeNumChange(int delta, bool isSave = false)
    {
        // Same clamp and conditional write as TorchNumChange, with isSave as the flag.
        m_life += delta;
        if (m_life < 0) {
            m_life = 0;
        }
        if (delta > 0 && isSave) {
            PlayerPrefs.SetInt(Key_Life, m_life);
            PlayerPrefs.Save();
        }
    }

    public int GetLifeNum()
    {
        return m_life;
    }

    public void MapNumAdd()
    {
        m_map += 1;
    }

    public int GetMapNum()
    {
        return m_map;
    }

    public void ReelNumChange(int delta, bool isSave = false)
    {
        m_reel += delta;
        if (m_reel < 0) {
            m_reel = 0;
        }
        if (delta > 0 && isSave) {
            PlayerPrefs.SetInt(Key_Reel, m_reel);
            PlayerPrefs.Save();
        }
    }

    public int GetReelNum()
    {
        return m_reel;
    }

    public void UnLockDoubleJump()
    {
        m_isDoubleJump = true;
    }

    public bool IsDoubleJump()
    {
        return m_isDoubleJump;
    }

    public void UnLockTeleport()
    {
        m_isTeleport = true;
    }

    public bool IsTeleport()
    {
        return m_isTeleport;
    }

    public void MuteAudioStateReverse()
    {
        // Unlike the other changers, this toggle is written immediately.
        m_isMuteAudio = !m_isMuteAudio;
        PlayerPrefs.SetInt(Key_MuteAudio, (m_isMuteAudio) ? 1 : 0);
        PlayerPrefs.Save();
    }

    public bool IsMuteAudio()
    {
        return m_isMuteAudio;
    }

    public void RoomsInMapAdd(List<int> rooms)
    {
        if (m_roomsInMap == null) {
            m_roomsInMap = new RoomsInMap();
            // No duplicate check: adding an id already present stores it twice.
            m_roomsInMap.mapRooms.AddRange(rooms);
        } else {
            m_roomsInMap.mapRooms.AddRange(rooms);
        }
        Debug.Log("UserInfo.RoomsInMapAdd:" + JsonUtility.ToJson(m_roomsInMap));
    }

    public List<int> GetRoomsInMapList()
    {
        if (m_roomsInMap != null) {
            // Returns the live list, so changes made by the caller alter the data that
            // SaveUserInfo writes.
            return m_roomsInMap.mapRooms;
        }
        return null;
    }

    public bool RoomsInMapContains(int roomId)
    {
        if (m_roomsInMap != null) {
            return m_roomsInMap.mapRooms.Contains(roomId);
        }

        return false;
    }    

    private void LoadRoomInfo()
    {
        m_roomInfo = null;
        string dataAsJson = string.Empty;
        StreamReader sr = null;
        try {
            // A missing or unreadable file is logged and leaves m_roomInfo null, which the getters
            // treat as no rooms recorded.
            sr = File.OpenText(filePath);
        } catch(Exception ex) {
            Debug.Log(ex.ToString());
            return; 
        }
        dataAsJson = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();
        m_roomInfo = JsonUtility.FromJson<RoomInfoList>(dataAsJson);
        Debug.Log(TAG + "LoadRoomInfo filePath:" + filePath);
        Debug.Log(TAG + "LoadRoomInfo json:" + dataAsJson);
    }

    private void SaveRoomInfo()
    {
        FileInfo fileInfo = new FileInfo(filePath);
        // CreateText creates or truncates the file, so each save replaces the whole room list.
        StreamWriter writer = fileInfo.CreateText();
        string dataAsJson = JsonUtility.ToJson(m_roomInfo);
        writer.WriteLine(dataAsJson);
        writer.Close();
        writer.Dispose();
        Debug.Log(TAG + "SaveRoomInfo filePath:" + filePath);
        Debug.Log(TAG + "SaveRoomInfo json:" + dataAsJson);
    }

    private void DeleteRoomInfo()
    {
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }

    public void UpdateRoomInfo(RoomInfo info)
    {
        // The first record creates the list; later ones replace the first entry with the same
        // roomId or are appended, so this method alone never adds a second entry for an id.
        if (m_roomInfo == null) {
            m_roomInfo = new RoomInfoList();
            m_roomInfo._infoList.Add(info);
        } else {
            bool isFind = false;
            for (int i = 0; i < m_roomInfo._infoList.Count; i++) {
                RoomInfo item = m_roomInfo._infoList[i];
                if (info.roomId == item.roomId) {
                    m_roomInfo._infoList[i] = info;
                    isFind = true;
                    break;
                }
            }
            if (!isFind) {
                m_roomInfo._infoList.Add(info);
            }
        }
        Debug.Log(TAG + "UpdateRoomInfo info:" + JsonUtility.ToJson(info));
    }

    public RoomInfo GetRoomInfo(int roomId)
    {
        RoomInfo info = null;
        if (m_roomInfo != null) {
            for (int i = 0; i < m_roomInfo._infoList.Count; i++) {
                RoomInfo item = m_roomInfo._infoList[i];
                if (item.roomId == roomId) {
                    // No break, so with duplicate ids the last match wins; null when nothing
                    // matches or nothing was loaded.
                    info = item;
                }
            }
        }
        
        return info;
    }

    // 从存储信息查看点亮的房间数
    public int GetLightedRoomNum()
    {
        int num = 0;
        if (m_roomInfo != null) {
            for (int i = 0; i < m_roomInfo._infoList.Count; i++) {
                RoomInfo item = m_roomInfo._infoList[i];
                // Counts stored records only: a room never passed to UpdateRoomInfo counts as
                // unlit.
                if (item.torchLighted == true) {
                    num ++;
                }
            }
        }
        return num;
    }

    public int GetCurrentRoomId()
    {
        // Requires currentRoom, a public field this class never sets.
        return currentRoom.m_info.roomId;
    }
}
