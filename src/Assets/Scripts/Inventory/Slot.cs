/*
 * Draws one inventory slot. SetUp gives the slot a fresh, empty SlotInfo. UpdateUI then draws the
 * slot from that info: it hides the slot when empty, and otherwise shows the item's image, its
 * amount and a button that opens the GameManager's use panel for the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour {
    public SlotInfo slotInfo;
    public Database database;
    
    public Image itemImage;
    public Text textAmount;        
    public Button button;

    public void SetUp(int id, Item.ItemType itemType) {
        slotInfo = new SlotInfo();
        slotInfo.id = id;
        slotInfo.itemType = itemType;
        slotInfo.EmptySlot();
    }

    public void UpdateUI() {

        if(slotInfo.isEmpty) {
            
            itemImage.sprite = null;
            itemImage.enabled = false;
            gameObject.SetActive(false);
            // Listeners are removed so a hidden slot keeps no action from its previous item.
            button.onClick.RemoveAllListeners();
            return;
        }

        Item item = database.FindItemInDatabase(slotInfo.itemId);

        itemImage.sprite = item.itemImage;
        itemImage.color = item.thumbColor;
        itemImage.enabled = true;

        #region txt amount
        if(slotInfo.amount > 1) {
            // Counts above maxAmount show the cap, so an amount of 150 with maxAmount 100 displays
            // "100". Counts of 0 or 1 show no number.
            if (slotInfo.amount > slotInfo.maxAmount) {
                textAmount.text = slotInfo.maxAmount.ToString();    // mostrar max valor que pode salvar no slot
                textAmount.gameObject.SetActive(true);
            }
            else {
                textAmount.text = slotInfo.amount.ToString();
                textAmount.gameObject.SetActive(true);
            }
            
        } else {
            textAmount.gameObject.SetActive(false);
        }
        #endregion
        
        // Botao usa item
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            GameManager.instance.InventoryShowPanelUseItem(item.itemId);
        });

        gameObject.SetActive(true);
    }
}
