/*
 * Gallery popup for the wall pictures. It counts how many picture rooms have a lit torch, blacks
 * out the others, and shows that count against the total. Gallery picture n matches
 * PopupMap.pictureRoomId[n-1].
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPicture : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupPicture");

        PopupPicture.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupPicture.popupObj);
        PopupPicture.popupObj = null;
        PopupPicture.callback = null;
    }

	void Start()
	{
        if (PopupPicture.popupObj == null)
        {
            return;
        }
        Transform closeBtn = PopupPicture.popupObj.transform.Find("closeBtn");
        YUtil.setClickCallback(closeBtn, () => {
            YUtil.isHeroCanResponse = true;
            Time.timeScale = 1;
            AudioCtrl.Ins.AudioStateChange();
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        // Starts from the full count and subtracts each unlit room, e.g. 3 lit rooms out of 10
        // leave 3.
        int allCount = PopupMap.pictureRoomId.Length;
        for (int i = 0; i < PopupMap.pictureRoomId.Length; i++)
        {
            var item = UserInfo.getIns().GetRoomInfo(PopupMap.pictureRoomId[i]);
            if (item == null || !item.torchLighted)
            {
                SetItemBlack(i + 1);
                allCount--;
            }
        }

        Transform textProgress = popupObj.transform.Find("textProgress");
        YUtil.UpdateText(textProgress, "Picture.Gather", allCount, PopupMap.pictureRoomId.Length);
    }

    /// <summary>
    /// Tints every Image under "bihua" + index black; index is 1-based.
    /// </summary>
    private void SetItemBlack(int index)
    {
        Transform item = PopupPicture.popupObj.transform.Find("Scroll View/Viewport/Content/bihua" + index);
        Image[] imgs = item.GetComponentsInChildren<Image>();
        foreach (var iter in imgs)
        {
            iter.color = Color.black;
        }
    }

    void Update ()
    {
    }
}
