/*
 * Holds every game sound clip with its volume, loaded once from Resources when Ins is first read;
 * btnClick, for example, comes from Audio/btnClick. A clip that is not found stays null, and
 * AudioCtrl then plays nothing for it. The volumes are plain fields, so callers can change them at
 * run time.
 */
using UnityEngine;

// 游戏用到的所有声音及其音量，数据单例
public class AudioVar
{
    private static AudioVar m_ins = null;

    public static AudioVar Ins {
        get {
            if (m_ins == null) {
                m_ins = new AudioVar();
            }
            return m_ins;
        }
    }

    // 背景风声
    public AudioClip bgWind;
    public float bgWindVol = 0.6f;
    // 伸缩刺
    public AudioClip barrierFlexThorn;
    public float barrierFlexThornVol = 0.5f;
    // 点亮、拿到火把
    public AudioClip itemTorch;
    public float itemTorchVol = 0.8f;
    // 按钮
    public AudioClip btnClick;
    public float btnClickVol = 0.8f;
    public AudioClip btnWrong;
    public float btnWrongVol = 0.8f;

    private AudioVar()
    {
        bgWind = Load("bgWind");
        barrierFlexThorn = Load("barrierFlexThorn");
        itemTorch = Load("itemTorch");
        btnClick = Load("btnClick");
        btnWrong = Load("btnWrong");
    }

    private static AudioClip Load(string name)
    {
        return Resources.Load<AudioClip>("Audio/" + name);
    }
}
