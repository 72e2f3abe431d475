/*
 * Marks a room with up to eight linked room ids and its RoomInfo, taken from the save or made new.
 * When an object tagged Player enters its 2D trigger, the room becomes UserInfo's current room,
 * which AutoDevice reads, and its linked rooms are loaded unless the game has loaded every room.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
    [Header("相连房间id（0为无）")]
    public int linkRoom1;
    public int linkRoom2;
    public int linkRoom3;
    public int linkRoom4;
    public int linkRoom5;
    public int linkRoom6;
    public int linkRoom7;
    public int linkRoom8;

    public RoomInfo m_info = new RoomInfo();

    // 有存档用存档信息，否则新建
    public void setRoomInfo(int roomId)
    {
        RoomInfo info = UserInfo.getIns().GetRoomInfo(roomId);
        if (info == null) {
            info = new RoomInfo();
            info.roomId = roomId;
        }
        m_info = info;
    }

    // 打印房间内每个宝箱的id和物品id（包括隐藏的）
    public void PrintChestsInfo()
    {
        // Passing true includes chests on inactive objects.
        foreach (Chest chest in GetComponentsInChildren<Chest>(true)) {
            Debug.Log("room" + m_info.roomId + " chestId:" + chest.chestId + " itemId:" + chest.itemId);
        }
    }

    // 主角进入房间：设为当前房间，加载相连房间（调试加载全部房间时保留所有房间）
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player") {
            UserInfo.getIns().currentRoom = this;
            if (!Game.GetGame().isLoadAll) {
                Game.GetGame().loadLinkRooms(this);
            }
        }
    }
}
