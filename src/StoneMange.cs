/*
 * Spawns stones from a hidden template child while the device is active: after delayTime it clones
 * "stone" once, then again every repeatRate seconds until deactivated or destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class StoneMange : AutoDevice
{
    [Header("首次运动，延迟时间")]
    public float delayTime;
    
    [Header("重复时间")]
    public float repeatRate = 5f;
    
    private Transform stone;

    [Header("处在相连房间是否激活")]
    public bool isInLinkRoomActive = true;

    public override void Start()
    {
        base.Start();
        stone = this.transform.Find("stone");
        // The template stays inactive with zero gravity; createStone activates each clone.
        stone.GetComponent<Rigidbody2D>().gravityScale = 0f;
        stone.gameObject.SetActive(false);
    }
    
    public override void Update() 
    {
        if(isInLinkRoomActive) CheckInActive(isInLinkRoomActive);
        else base.Update();
    }
    
    public override void LateUpdate() 
    {
        if(isInLinkRoomActive) CheckActive(isInLinkRoomActive);
        else base.LateUpdate();
    }

    public override void DoActive()
    {
        base.DoActive();

        Sequence seq = DOTween.Sequence();
        // Both sequences share this id, so one DOTween.Kill(gameObject) stops either the pending
        // delay or the running spawn loop.
        seq.id = this.gameObject;
        // Example: delayTime 1 and repeatRate 5 spawn stones at 1, 6, 11 seconds and so on, since
        // SetLoops(-1) never ends.
        seq.AppendInterval(delayTime).OnComplete(()=>{
            Sequence seq2 = DOTween.Sequence();
            seq2.id = this.gameObject;
            seq2.AppendCallback(createStone).AppendInterval(repeatRate);
            seq2.SetLoops(-1);
        });
    }

    public override void DoInActive()
    {
        base.DoInActive();
        DOTween.Kill(this.gameObject);
    }

    private void createStone()
    {
        Transform trans = Instantiate(stone, stone.position, stone.rotation) as Transform;
        trans.gameObject.SetActive(true);
        trans.parent = this.transform;
    }
    
    private void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
