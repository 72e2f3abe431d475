/*
 * Moves the hero sideways from the button flags in YUtil and switches its torch and light
 * children. getState ranks the flags: no response first, then jump, then walking, so holding jump
 * stops walking. Start shows the torch once saved start-room progress is past NoTorch.
 */
using UnityEngine;

public class Hero : MonoBehaviour
{
    public float speed = 3f;

    private void Start()
    {
        // 拿过房间1的火把后，主角一直带着火把
        if (PlayerPrefs.GetInt(StartRoom.Key_StartRoomState, 0) != (int)StartRoomState.NoTorch) {
            TorchActive(true);
        }
    }

    private void Update()
    {
        if (getState() == HeroState.Walk) {
            // Holding both directions gives 0; right alone at speed 3 over a 1/60 s frame moves
            // 0.05 units.
            float dir = (YUtil.isRightClicked ? 1f : 0f) - (YUtil.isLeftClicked ? 1f : 0f);
            transform.position = transform.position + new Vector3(dir * speed * Time.deltaTime, 0f, 0f);
        }
    }

    // 按住跳为Up，按住左右为Walk；弹窗时不响应
    public HeroState getState()
    {
        if (!YUtil.isHeroCanResponse) {
            return HeroState.Stand;
        }
        if (YUtil.isJumpClicked) {
            return HeroState.Up;
        }
        if (YUtil.isLeftClicked || YUtil.isRightClicked) {
            return HeroState.Walk;
        }
        return HeroState.Stand;
    }

    public void TorchActive(bool isActive)
    {
        SetChildActive("torch", isActive);
    }

    public void openRoomLight()
    {
        SetChildActive("light", true);
    }

    private void SetChildActive(string name, bool isActive)
    {
        Transform child = transform.Find(name);
        if (child != null) {
            child.gameObject.SetActive(isActive);
        }
    }
}
