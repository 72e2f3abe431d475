/*
 * Each LateUpdate moves the camera to the hero's x and y while keeping its own z, and searches for
 * the Hero again whenever the reference is missing or destroyed.
 */
using UnityEngine;

// 镜头跟随主角
public class CameraFollow : MonoBehaviour
{
    private Hero m_hero;

    private void LateUpdate()
    {
        if (!m_hero) {
            m_hero = FindObjectOfType<Hero>();
            if (!m_hero) {
                return;
            }
        }
        Vector3 pos = m_hero.transform.position;
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}
