/*
 * Keeps the start room's tutorial progress in PlayerPrefs under Key_StartRoomState, the key that
 * Hero and StartGuide also read. Start restores it, using NoTorch when nothing is saved, and hides
 * the room's torch once it has been taken; HeroGetTorch writes GetTorch to disk at once.
 */
using UnityEngine;

// 开始房间（房间1），记录新手流程进度
public class StartRoom : MonoBehaviour
{
    public static string Key_StartRoomState = "Key_StartRoomState";

    public StartRoomState state = StartRoomState.NoTorch;

    private void Start()
    {
        state = (StartRoomState)PlayerPrefs.GetInt(Key_StartRoomState, (int)StartRoomState.NoTorch);
        // 火把已被拿走：房间里不再显示（主角带着，见Hero.Start）
        if (state != StartRoomState.NoTorch) {
            transform.Find("torch").gameObject.SetActive(false);
        }
    }

    public void SaveRoomState()
    {
        PlayerPrefs.SetInt(Key_StartRoomState, (int)state);
        PlayerPrefs.Save();
    }

    public void HeroGetTorch()
    {
        state = StartRoomState.GetTorch;
        SaveRoomState();
    }
}
