/*
 * Base for popups: Show loads a prefab from "Resources/Prefabs/UI/", parents it under the first
 * Canvas found, and can freeze time by setting timeScale to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Popup : MonoBehaviour
{
    public static GameObject Show(string filename, bool isPausePlay = false)
    {
        if (isPausePlay) {
            Time.timeScale = 0f;
            AudioCtrl.Ins.AudioStateChange();
        }

        UnityEngine.Object popupPrefab = Resources.Load("Prefabs/UI/" + filename);
        GameObject popupObj = (GameObject)Instantiate(popupPrefab, FindObjectOfType<Canvas>().transform);
        popupObj.SetActive(true);

        // Releasing all three hero buttons keeps a held direction or jump from persisting while
        // the popup blocks input.
        var heroCtrl = FindObjectOfType<HeroControl>();
        if (heroCtrl != null) {
            heroCtrl.LeftBtnUp();
            heroCtrl.RightBtnUp();
            heroCtrl.JumpBtnUp();
        }
        YUtil.isHeroCanResponse = false;

        return popupObj;
    }

    public virtual void RemovePopup()
    {

    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
