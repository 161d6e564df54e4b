/*
 * Carries an item id and colour; SpellTrail writes colorThumb.
 */
using UnityEngine;

public class ItemObj : MonoBehaviour
{
    public int itemId;
    public Color colorThumb;
}
