/*
 * Base for devices that run only while the hero is in their room. Update may switch a device off
 * and LateUpdate may switch it on, each only when the flag changes, so subclasses override
 * DoActive and DoInActive and call the base to keep the flag right.
 */
using UnityEngine;

// 机关基类：主角在机关所在房间（或相连房间）时激活，离开时停止
public class AutoDevice : MonoBehaviour
{
    protected Room m_room;
    private bool m_isActive = false;

    public virtual void Start()
    {
        // Nearest Room up the parents; without one the device never switches on.
        m_room = GetComponentInParent<Room>();
    }

    public virtual void Update()
    {
        CheckInActive(false);
    }

    public virtual void LateUpdate()
    {
        CheckActive(false);
    }

    public virtual void DoActive()
    {
        m_isActive = true;
    }

    public virtual void DoInActive()
    {
        m_isActive = false;
    }

    public void CheckActive(bool inLink)
    {
        if (!m_isActive && IsHeroNear(inLink)) {
            DoActive();
        }
    }

    public void CheckInActive(bool inLink)
    {
        if (m_isActive && !IsHeroNear(inLink)) {
            DoInActive();
        }
    }

    // 主角当前房间是否为本房间（inLink时包括相连房间）
    private bool IsHeroNear(bool inLink)
    {
        Room cur = UserInfo.getIns().currentRoom;
        if (cur == null || m_room == null) {
            return false;
        }
        int id = cur.m_info.roomId;
        if (id == m_room.m_info.roomId) {
            return true;
        }
        // The id > 0 test matters because unused link slots hold 0: without it, a current room
        // with id 0 would match them.
        return inLink && id > 0 && (id == m_room.linkRoom1 || id == m_room.linkRoom2 ||
            id == m_room.linkRoom3 || id == m_room.linkRoom4 || id == m_room.linkRoom5 ||
            id == m_room.linkRoom6 || id == m_room.linkRoom7 || id == m_room.linkRoom8);
    }
}
