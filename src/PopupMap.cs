/*
 * Map popup that shows explored rooms, lit rooms, the current room and the trail of wall-picture
 * rooms, and lets the player teleport to a lit room. Start wires the close button, the teleport
 * panel and the per-room taps, then SetMapInfo fills the map from the saved user info. Tapping a
 * lit room stores its id in teleportRoomId and shows the panel. The panel's button spends a
 * scroll, or offers to buy one, and then TeleportAction passes the id to YUtil and reloads the
 * game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupMap : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;

    /// <summary>
    /// Ids of the rooms that hold wall pictures, in ascending order; the array index plus one is
    /// the picture number the picture popups use.
    /// </summary>
    public static int[] pictureRoomId = {8, 13, 25, 30, 37, 43, 49, 55, 65, 78};
    private Transform teleportTrans = null;
    /// <summary>
    /// Room chosen by the last tap on a lit room; the teleport button and TeleportAction read it.
    /// </summary>
    private int teleportRoomId = 0;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupMap", true);

        PopupMap.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupMap.popupObj);
        PopupMap.popupObj = null;
        PopupMap.callback = null;
    }

	void Start()
	{
        if (PopupMap.popupObj == null)
        {
            return;
        }
        Transform closeBtn = PopupMap.popupObj.transform.Find("closeBtn");
        YUtil.setClickCallback(closeBtn, () => {
            YUtil.isHeroCanResponse = true;
            Time.timeScale = 1;
            AudioCtrl.Ins.AudioStateChange();
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        teleportTrans = PopupMap.popupObj.transform.Find("teleport_obj");
        Transform teleportBtn = teleportTrans.Find("adjust/bg/btn_teleport");
        EventTriggerListener.Get(teleportBtn.gameObject).onClick = delegate(GameObject go)
        {
            // With at least one scroll, one is spent and the teleport runs; otherwise the buy
            // popup opens, and BuyPropCallback teleports only if that purchase succeeds.
            if(UserInfo.getIns().GetReelNum() > 0)
            {
                UserInfo.getIns().ReelNumChange(-1);
                // The scene reload reads the save again, so the spent scroll is saved first.
                UserInfo.getIns().SaveData();
                TeleportAction();
            }
            else
            {
                PopupBuyProp.Show("Props.Reel", BuyPropCallback);
            }
            Debug.Log("teleport RoomId:" + teleportRoomId);
        };
        teleportTrans.gameObject.SetActive(false);

        // Tapping anywhere on the popup's own background hides the teleport panel.
        EventTriggerListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {
            teleportTrans.gameObject.SetActive(false);
        };

        SetMapInfo();
    }

    /// <summary>
    /// Callback for the buy popup: only a successful purchase goes on to teleport, and no scroll is
    /// deducted on this path.
    /// </summary>
    public void BuyPropCallback(bool buySuccess)
    {
        if(buySuccess)
        {
            TeleportAction();
        }
    }

    /// <summary>
    /// Hides the panel, unpauses time, and passes the chosen room to the next scene through
    /// YUtil.teleportRoomId and Game.startSource before reloading the game scene.
    /// </summary>
    private void TeleportAction()
    {
        teleportTrans.gameObject.SetActive(false);
        Time.timeScale = 1;
        YUtil.teleportRoomId = teleportRoomId;
        YUtil.isHeroCanResponse = true;
        Game.startSource = StartSource.Teleport;
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");

        // LoadScene takes effect at the end of the frame, so this analytics call still runs and
        // still reads the old current room for "from".
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["from"] = "room" + UserInfo.getIns().GetCurrentRoomId();
        param["to"] = "room" + teleportRoomId;
        Umeng.Analytics.Event("Hero_Teleport", param);
    }

    void SetMapInfo()
    {
        // Two passes over rooms 1 to 80. The first hides every marker and resets the picture
        // rooms, leaving only the first picture room (8) shown as the destination. The second
        // turns markers on from the saved state.
        int roomConut = 80;
        Transform mapTrans = PopupMap.popupObj.transform;
        for(int i = 1; i <= roomConut; i++)
        {
            Transform room = mapTrans.Find("map/room"+i);
            if(room != null)
            {
                Transform image = room.Find("image");
                Transform image11 = room.Find("image (1)");
                Image i11 = image11.GetComponent<Image>();
                i11.raycastTarget = true;
                // Copy of the loop counter so each click handler keeps its own room number instead
                // of sharing the loop variable.
                int roomId = i;
                // The lit-room image is the tap target; it is active only when the room's torch is
                // lit, so only lit rooms respond.
                EventTriggerListener.Get(image11.gameObject).onClick = delegate(GameObject go)
                {
                    // Taps act only when teleporting is enabled; tapping the current room hides
                    // the panel and plays the error sound instead.
                    if(UserInfo.getIns().IsTeleport())
                    {
                        if(roomId != UserInfo.getIns().GetCurrentRoomId())
                        {
                            PopTeleportPanel(image11.position);
                            teleportRoomId = roomId;

                            AudioCtrl.Ins.PlayBtnClick();
                        }
                        else
                        {
                            teleportTrans.gameObject.SetActive(false);
                            AudioCtrl.Ins.PlayBtnWrong();
                        }
                    }
                    Debug.Log("select roomId:" + roomId);
                };
                
                Transform image22 = room.Find("image (2)");

                image.gameObject.SetActive(false);
                image11.gameObject.SetActive(false);
                image22.gameObject.SetActive(false);
                int index = System.Array.IndexOf(pictureRoomId, i);
                if(index != -1)
                {
                    Transform destination = room.Find("Destination");
                    Transform icon_bihua = room.Find("icon_bihua");
                    Image i11bihua = icon_bihua.Find("Image").GetComponent<Image>();
                    if(i11bihua != null)
                    {
                        i11bihua.raycastTarget = false;
                    }
                    
                    destination.gameObject.SetActive(false);
                    icon_bihua.gameObject.SetActive(false);

                    if(index == 0)
                    {
                        image.gameObject.SetActive(true);
                        destination.gameObject.SetActive(true);
                    }
                }
            }
        }
        for(int j = 1; j <= roomConut; j++)
        {
            Transform room = mapTrans.Find("map/room"+j);
            if(room != null)
            {
                RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(j);

                Transform image = room.Find("image");
                Transform image11 = room.Find("image (1)");
                Transform image22 = room.Find("image (2)");

                bool isRoomsInMapContains = UserInfo.getIns().RoomsInMapContains(j);
                if(isRoomsInMapContains)
                {
                    image.gameObject.SetActive(true);
                }
                if(roomInfo != null && roomInfo.torchLighted)
                {
                    image11.gameObject.SetActive(true);
                }
                if(UserInfo.getIns().GetCurrentRoomId() == j)
                {
                    image22.gameObject.SetActive(true);
                }

                int index = System.Array.IndexOf(pictureRoomId, j);
               
                // A lit picture room shows its picture icon and hands the destination marker to
                // the next picture room, e.g. lit room 8 marks room 13. Rooms are visited in
                // ascending order, so a later picture room that is itself lit turns its own icon
                // back on after this step hid it.
                if(index != -1 && roomInfo != null && roomInfo.torchLighted)
                {
                    Transform icon_bihua = room.Find("icon_bihua");
                    icon_bihua.gameObject.SetActive(true);
                    Transform destination = room.Find("Destination");
                    destination.gameObject.SetActive(false);

                    // The last picture room (78) has no successor, so nothing further is marked.
                    if(index + 1 < pictureRoomId.Length)
                    {
                        Transform nextRoom = mapTrans.Find("map/room"+pictureRoomId[index+1]);
                        Transform icon_bihua2 = nextRoom.Find("icon_bihua");
                        icon_bihua2.gameObject.SetActive(false);
                        Transform destination2 = nextRoom.Find("Destination");
                        destination2.gameObject.SetActive(true);
                        Transform image2 = nextRoom.Find("image");
                        image2.gameObject.SetActive(true);
                    }
                }
            }
        }

        Transform textProgress = mapTrans.Find("textProgress");
        // Percentage of the 80 rooms that are lit, e.g. 20 lit rooms give 25.
        float progressValue = UserInfo.getIns().GetLightedRoomNum()*100f/roomConut;
        YUtil.UpdateText(textProgress, "Map.Des", progressValue);
    }

    /// <summary>
    /// Moves the panel onto the tapped room image and fires its "out" animation trigger.
    /// </summary>
    void PopTeleportPanel(Vector3 position)
    {
        teleportTrans.gameObject.SetActive(true);
        teleportTrans.position = position;

        Animator ani = teleportTrans.Find("adjust/bg").GetComponent<Animator>();
        ani.SetTrigger("out");
    }
    
	void Update ()
    {
        
    }
}
