/*
 * Ties the left, right and jump buttons found under this object to the shared YUtil flags: pointer
 * down sets a flag and pointer up clears it, so each flag stays true while its button is held.
 * Start clears all three first, so a flag left set from an earlier screen does not keep the hero
 * moving.
 */
using UnityEngine;

// 屏幕上的左、右、跳按钮
public class HeroControl : MonoBehaviour
{
    private void Start()
    {
        LeftBtnUp();
        RightBtnUp();
        JumpBtnUp();

        EventTriggerListener left = EventTriggerListener.Get(transform.Find("Button_left").gameObject);
        left.onDown = delegate(GameObject go) { YUtil.isLeftClicked = true; };
        left.onUp = delegate(GameObject go) { LeftBtnUp(); };

        EventTriggerListener right = EventTriggerListener.Get(transform.Find("Button_right").gameObject);
        right.onDown = delegate(GameObject go) { YUtil.isRightClicked = true; };
        right.onUp = delegate(GameObject go) { RightBtnUp(); };

        EventTriggerListener jump = EventTriggerListener.Get(transform.Find("Button_jump").gameObject);
        jump.onDown = delegate(GameObject go) { YUtil.isJumpClicked = true; };
        jump.onUp = delegate(GameObject go) { JumpBtnUp(); };
    }

    public void LeftBtnUp()
    {
        YUtil.isLeftClicked = false;
    }

    public void RightBtnUp()
    {
        YUtil.isRightClicked = false;
    }

    public void JumpBtnUp()
    {
        YUtil.isJumpClicked = false;
    }
}
