/*
 * Hides the start room's guide at Start when saved progress is GamePlay, or whenever HeroGetTorch
 * is called.
 */
using UnityEngine;

// 开始房间的引导（房间2的guide）
public class StartGuide : MonoBehaviour
{
    private void Start()
    {
        // 已经点亮过房间2，不再引导
        if (PlayerPrefs.GetInt(StartRoom.Key_StartRoomState, 0) == (int)StartRoomState.GamePlay) {
            HeroGetTorch();
        }
    }

    public void HeroGetTorch()
    {
        gameObject.SetActive(false);
    }
}
