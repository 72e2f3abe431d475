/*
 * Shows one prop count in this object's Text, picked by the object's exact name, with 0 for any
 * other name; it reads the counts at Start and again whenever UpdateText is called.
 */
using UnityEngine;
using UnityEngine.UI;

// 商店里显示道具数量，对象名即道具名
public class ShowPropItem : MonoBehaviour
{
    private void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        int num = 0;
        if (gameObject.name == "Props.Torch") {
            num = UserInfo.getIns().GetTorchNum();
        } else if (gameObject.name == "Props.Life") {
            num = UserInfo.getIns().GetLifeNum();
        } else if (gameObject.name == "Props.Reel") {
            num = UserInfo.getIns().GetReelNum();
        }
        GetComponent<Text>().text = num.ToString();
    }
}
