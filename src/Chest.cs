/*
 * Data of a chest: its id and the id of the item inside.
 */
using UnityEngine;

// 宝箱
public class Chest : MonoBehaviour
{
    public int chestId;
    public int itemId;
}
