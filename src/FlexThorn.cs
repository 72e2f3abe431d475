/*
 * Drives a spike trap that grows and shrinks between two heights. A stretchable base and a spike
 * sprite above it are moved to one shared height value on every physics step. Start sizes both
 * children from num and works out the speeds. DoActive resets the state and, after delayTime,
 * starts growth toward maxHeight. FixedUpdate turns the motion around at each end, optionally
 * pausing through DOTween sequences tagged with this GameObject, so that DoInActive and OnDestroy
 * can kill them all with one call.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 下伸缩刺，对应场景编辑对象FlexThornObj。
/// </summary>
public class FlexThorn : AutoDevice {

    [Header("刺的个数(每个刺宽20px)")]
    public float num = 3f;
    [Header("高度")]
    public float maxHeight = 2f;
    [Header("下降所需时间")]
    public float downTime = 0.5f;
    [Header("上升所需时间")]
    public float upTime = 0.5f;
    [Header("初始延迟时间")]
    public float delayTime = 0f;

    [Header("最低点停留时间")]
    public float maxHeightStayTime = 0f;
    [Header("最高点停留时间")]
    [Tooltip("一组交替上下的板，停留时间设置为延迟时间+下降时间+上升时间就是对称的运动")]
    public float stayTime = 1f;

    private Transform baseTrans;
    private Transform thorn;
    /// <summary>
    /// Width of one spike in world units. It is multiplied by num for the sprite width and by a
    /// further 100 for the base's X scale, so num 3 gives width 0.6 and scale 60.
    /// </summary>
    private float thornWidth = 0.2f;
    private float minHeight = 0.5f;
    private float speedDown;  //下降速度
    private float speedUp;    //上升速度

    private float height;   //当前高度
    private float speed;    //当前速度
    /// <summary>
    /// The sign multiplies speed in FixedUpdate: 1 grows height toward maxHeight, -1 shrinks it
    /// toward minHeight, and 0 holds it.
    /// </summary>
    private int sign;      //1：下降中  -1：上升中  0：静止状态

    public override void Start()
    {
        base.Start();
        baseTrans = this.transform.Find("base");

        thorn = this.transform.Find("thorn");
        // The base's scale is its size times 100, the same factor FixedUpdate applies to height.
        baseTrans.DOScale(new Vector3(thornWidth * num * 100, minHeight * 100, 1), 0f);
        thorn.DOLocalMoveY(minHeight, 0f);

        var thornSr = thorn.GetComponent<SpriteRenderer>();
        var size = thornSr.size;
        size.x = thornWidth * num;
        thornSr.size = size;

        // Each speed covers the span between minHeight and maxHeight in the set time; with the
        // defaults, (2 - 0.5) / 0.5 = 3 units per second.
        speedDown = (maxHeight - minHeight) / downTime;
        speedUp = (maxHeight - minHeight) / upTime;
        height = minHeight; //初始高度
        // Speed is still zero here, so nothing moves until DoActive assigns a speed.
        sign = 1;     //初始状态
    }

    //初始化，对应场景编辑对象里“绑定线路”外的初始态
    private void Init()
    {
        speed = 0f;  //初始速度归零
        sign = 0;
        height = minHeight; //初始高度
    }

    public override void Update() {
        base.Update();
    }

    public override void LateUpdate() {
        base.LateUpdate();
    }

    public override void DoActive()
    {
        base.DoActive();
        Init();
        // The sequence uses this GameObject as its id, which is the id that DoInActive and
        // OnDestroy kill.
        var seq = DOTween.Sequence().SetId(this.gameObject);
        seq.AppendInterval(delayTime).OnComplete(() =>
        {
            sign = 1;
            speed = speedDown;
            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
        });
    }

    public override void DoInActive()
    {
        base.DoInActive();
        Init();
        DOTween.Kill(this.gameObject);
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }

    private void FixedUpdate()
    {
        // The bound is checked before this step's move, so for one step height can pass maxHeight
        // by up to one step's travel before it is clamped; at speed 3 and a 0.02 s step that is
        // 0.06.
        if (sign == 1 && height > maxHeight)  //下降中且已到达最高点
        {
            height = maxHeight;
            //发生下落或上升
            if (maxHeightStayTime > 0)
            {
                speed = 0f;
                sign = 0;
                // While the pause runs, sign is 0, so the move below leaves height unchanged.
                DOTween.Sequence().SetId(this.gameObject).AppendInterval(maxHeightStayTime).AppendCallback(() =>
                {
                    sign = -1;
                    speed = speedUp;
                });
            } else
            {
                sign = -1;
                speed = speedUp;
            }
        }            
        else if (sign == -1 && height < minHeight) //上升中且已到达最低点
        {
            height = minHeight;
            // Same turn at minHeight, with stayTime as the pause; the sound plays each time growth
            // toward maxHeight begins.
            if (stayTime > 0)
            {
                speed = 0f;
                sign = 0;
                DOTween.Sequence().SetId(this.gameObject).AppendInterval(stayTime).AppendCallback(() =>
                {
                    sign = 1;
                    speed = speedDown;
                    AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
                });
            }
            else
            {
                sign = 1;
                speed = speedDown;
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
            }
                
        }
            
        // Height drives both children: the base's Y scale is height × 100 and the thorn's local Y
        // is height, so a height of 1.1 gives scale 110.
        height += speed * sign * Time.fixedDeltaTime;  //计算当前高度
        Vector3 baseScale = this.baseTrans.localScale;
        baseScale.y = height * 100;
        this.baseTrans.localScale = baseScale;
        Vector3 thornLp = this.thorn.transform.localPosition;
        thornLp.y = height;
        this.thorn.transform.localPosition = thornLp;
    }
}
