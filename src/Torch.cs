/*
 * Handles a room's torch. While the hero stands in its trigger in the Up state a bar fills over
 * progressTime seconds; when full, the torch is lit by spending one torch from UserInfo, or a buy
 * popup opens if none are left. Lighting marks the room's RoomInfo as lit, records it as the save
 * room and writes all save data. In room 1 the torch is picked up instead, and room 2 also
 * advances the start room and guide. A lit torch saves again on each new entry by the hero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class Torch : MonoBehaviour
{
    /// <summary>
    /// Seconds to fill the bar; at 60 fps each frame adds about 1/120 of it.
    /// </summary>
    private float progressTime = 2f;

    private TorchState state;
    private ProgressBar bar;
    private Hero hero;
    private RoomInfo parentRoomInfo;
    /// <summary>
    /// Cleared on each trigger entry so a lit torch saves once per visit.
    /// </summary>
    private bool hasSaveData = false;
    
    private void Start()
    {
        hero = FindObjectOfType<Hero>();
        bar = transform.Find("progressBar").GetComponent<ProgressBar>();
        bar.gameObject.SetActive(false);
        parentRoomInfo = gameObject.GetComponentInParent<Room>().m_info;
        // Restores the lit look from saved room info without touching save data.
        TurnON(parentRoomInfo.torchLighted, true);
    }

    private void Update()
    {
        if (state == TorchState.Lighting) {
            if (bar.getProgress() < 1) {
                bar.setProgress(
                    bar.getProgress() + Time.deltaTime * 1f / progressTime
                );
            } else {
                // LightingEnd stops the bar refilling until the hero re-enters the trigger, which
                // resets it to LightOff.
                state = TorchState.LightingEnd;

                if (UserInfo.getIns().GetTorchNum() == 0) {
                    // 道具不足时购买
                    PopupBuyProp.Show("Props.Torch", BuyPropCallback);
                } else if (UserInfo.getIns().GetTorchNum() > 0) {
                    if (parentRoomInfo.roomId == 1) {
                        HeroGetTorch();
                    } else {
                        if (parentRoomInfo.roomId == 2) {
                            var sr = FindObjectOfType<StartRoom>();
                            sr.state = StartRoomState.GamePlay;
                            sr.SaveRoomState();

                            var sg = FindObjectOfType<StartGuide>();
                            sg.HeroGetTorch();
                        }

                        // The torch is spent before TurnONAction, so the SaveData inside it stores
                        // the decreased count.
                        UserInfo.getIns().TorchNumChange(-1);
                        TurnONAction();
                        Toast.ShowMsgByKey("Msg.GameSave");

                        // After lighting a room listed in PopupMap.pictureRoomId the share popup
                        // also opens.
                        if (Array.IndexOf(PopupMap.pictureRoomId, parentRoomInfo.roomId) != -1) {
                            PopupPictureShare.Show();
                        } 
                    }
                }
            } 
        }

    }

    private void HeroGetTorch()
    {
        state = TorchState.LightOn;
        hasSaveData = true;
        // Room 1's torch is carried rather than lit: the object is deactivated and no torch is
        // spent.
        gameObject.SetActive(false);
        hero.TorchActive(true);
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemTorch, AudioVar.Ins.itemTorchVol);

        StartRoom sr = gameObject.GetComponentInParent<StartRoom>();
        sr.HeroGetTorch();
    }

    private void TurnONAction()
    {
        state = TorchState.LightOn;
        TurnON(true);      
        hasSaveData = true;
        hero.openRoomLight();
        parentRoomInfo.torchLighted = true;
        UserInfo.getIns().UpdateRoomInfo(parentRoomInfo);
        UserInfo.getIns().ArchiveRoomIdChange(parentRoomInfo.roomId);
        SaveData();
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemTorch, AudioVar.Ins.itemTorchVol);
    }

    private void SaveData()
    {
        UserInfo.getIns().SaveData();
    }

    /// <summary>
    /// Called by PopupBuyProp; restores hero input that Popup.Show disabled. Success lights the
    /// torch without spending one; failure hides the bar and leaves the state at LightingEnd.
    /// </summary>
    public void BuyPropCallback(Boolean buySuccess)
    {
        YUtil.isHeroCanResponse = true;

        if (buySuccess) {
            TurnONAction();            
        } else {
            Toast.ShowMsgByKey("Msg.TorchLightFail");
            bar.gameObject.SetActive(false);
        }
    }

    public void TurnON(bool isON, bool isChangeState = true)
    {
        Transform torchFire = transform.Find("torch_fire");
        Transform torchLight = transform.Find("torch_light");
        bar.gameObject.SetActive(false);

        if (isON) {
            if (isChangeState) state = TorchState.LightOn;
            torchFire.gameObject.SetActive(true);
            torchLight.gameObject.SetActive(true);
            // Uses the direct parent's Room, so the torch must sit directly under its room object.
            Room room = transform.parent.GetComponent<Room>();
            room.m_info.torchLighted = true;
        } else {
            // Turning off always sets LightOff, whatever isChangeState says.
            state = TorchState.LightOff;
            torchFire.gameObject.SetActive(false);
            torchLight.gameObject.SetActive(false);
        }
    }

    public TorchState getState()
    {
        return state;
    }

    #region trigger

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player") {
            hasSaveData = false;
            if (state == TorchState.LightingEnd) state = TorchState.LightOff;
        }
    }
    
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player") {

            // 英雄出现
            if (hero.getState() == HeroState.Up && state == TorchState.LightOff) {
                    state = TorchState.Lighting;
                    bar.gameObject.SetActive(true);
                    bar.setProgress(0);
            }
            // 英雄下降
            else if (hero.getState() != HeroState.Up && state == TorchState.Lighting) {
                state = TorchState.LightOff;
                bar.gameObject.SetActive(false);
                bar.setProgress(0);
            }

            // 保存房间信息
            if (hasSaveData == false && state == TorchState.LightOn 
                && UserInfo.getIns().GetHP() > 0) {
                // Saves only when lit, not yet saved this visit, with HP above 0 and the hero Up
                // or Walking.
                if (hero.getState() == HeroState.Up || hero.getState() == HeroState.Walk) {
                    hasSaveData = true;
                    UserInfo.getIns().ArchiveRoomIdChange(parentRoomInfo.roomId);
                    SaveData();
                    Toast.ShowMsgByKey("Msg.GameSave", 0.1f);
                }
            }
        }
    }

    #endregion


}
