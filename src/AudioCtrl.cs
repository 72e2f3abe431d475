/*
 * Plays background music, room ambience and one-shot effects on three audio sources of a single
 * object that survives scene loads and is created on first use of Ins. Mute follows the saved
 * setting in UserInfo when the sources are made and again on each play, and MuteAduio switches all
 * three at once. AudioStateChange pauses or resumes all three from Time.timeScale, so it has to be
 * called after timeScale changes.
 */
using UnityEngine;

// 声音播放总控，切换场景不销毁
public class AudioCtrl : MonoBehaviour
{
    private static AudioCtrl m_ins = null;

    private AudioSource m_bgm;     // 背景音乐
    private AudioSource m_roomBg;  // 房间环境音
    private AudioSource m_effect;  // 音效

    // 第一次使用时创建；对象被销毁后（引擎的==null规则）再用时重新创建
    public static AudioCtrl Ins {
        get {
            if (m_ins == null) {
                GameObject go = new GameObject("AudioCtrl");
                DontDestroyOnLoad(go);
                m_ins = go.AddComponent<AudioCtrl>();
                // Init makes the sources that every other method uses, so it has to run before the
                // instance is handed out.
                m_ins.Init();
            }
            return m_ins;
        }
    }

    private void Init()
    {
        m_bgm = gameObject.AddComponent<AudioSource>();
        m_bgm.loop = true;
        m_roomBg = gameObject.AddComponent<AudioSource>();
        m_roomBg.loop = true;
        // The effect source does not loop, and a new effect replaces the clip of one that is still
        // playing.
        m_effect = gameObject.AddComponent<AudioSource>();
        MuteAduio(UserInfo.getIns().IsMuteAudio());
    }

    private void Play(AudioSource source, AudioClip clip, float vol)
    {
        if (clip == null) {
            return;
        }
        // 静音跟随存档设置
        source.mute = UserInfo.getIns().IsMuteAudio();
        source.clip = clip;
        source.volume = vol;
        source.Play();
    }

    public void PlayBGM(AudioClip clip, float vol)
    {
        Play(m_bgm, clip, vol);
    }

    public void StopBGM()
    {
        m_bgm.Stop();
    }

    public void StopRoomBgAudio()
    {
        m_roomBg.Stop();
    }

    public void PlayEffect(AudioClip clip, float vol)
    {
        Play(m_effect, clip, vol);
    }

    public void PlayBtnClick()
    {
        PlayEffect(AudioVar.Ins.btnClick, AudioVar.Ins.btnClickVol);
    }

    public void PlayBtnWrong()
    {
        PlayEffect(AudioVar.Ins.btnWrong, AudioVar.Ins.btnWrongVol);
    }

    // 游戏暂停（timeScale为0）时声音暂停，恢复时继续
    public void AudioStateChange()
    {
        // Only exactly 0 counts as paused; any other scale, such as 0.5, resumes playback.
        bool isPause = Time.timeScale == 0;
        foreach (AudioSource source in new AudioSource[] { m_bgm, m_roomBg, m_effect }) {
            if (isPause) {
                source.Pause();
            } else {
                source.UnPause();
            }
        }
    }

    public void MuteAduio(bool isMute)
    {
        m_bgm.mute = isMute;
        m_roomBg.mute = isMute;
        m_effect.mute = isMute;
    }
}
