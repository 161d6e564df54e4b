/*
 * Data only: pairs a category panel's id with its item type.
 */
using UnityEngine;

public class CategoryParentPanel : MonoBehaviour {
    public int id;
    public Item.ItemType itemType;
}
