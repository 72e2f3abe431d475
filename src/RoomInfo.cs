/*
 * Saved state of one room: its id and whether its torch is lit.
 */
using System;

// 房间存档信息
[Serializable]
public class RoomInfo
{
    public int roomId;
    public bool torchLighted;
}
