using UnityEngine;

[System.Serializable]
public class SlotInfo {
    public int id;      // index do slot
    public bool isEmpty;
    public int itemId;  // que item esta guardado
    public int amount;  // quantidade de itens
    /// <summary>
    /// Slot capacity; Slot caps the displayed count at this value.
    /// </summary>
    public int maxAmount = 100; // quantidade maximo de itens no slot
    public Item.ItemType itemType;  // TIPO do item

    public void EmptySlot() {
        isEmpty = true;
        this.amount = 0;
        // -1 marks that no item is stored.
        this.itemId = -1;
    }
}
