/*
 * Shows the panel for using an inventory item. SetPanelUseItem looks the item up in the database,
 * wires the button to InventoryNew.UseItem with that item's id, fills in the image and texts,
 * shows the panel and plays its animation. An id missing from the database is logged and leaves
 * the panel as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelUseItem : MonoBehaviour {
    public Button useItemBtn;
    public Image image;
    public Text description;
    public Text nameTxt;

    public InventoryNew inventory;
    public GameObject panelParent;
    public Database database;

    Animator animator;

    private void Awake() {
        animator = GetComponent<Animator>();
        DisablePanel();
    }

    public void SetPanelUseItem(int itemId) {
        Item item = database.FindItemInDatabase(itemId);

        if(item == null) {
            Debug.Log("O item a ser usado não foi encontrado no database :: PanelUseItem.SetPanelUseItem");
            return;
        }

        DisablePanel();

        // Clearing the listeners first means the button acts only on the latest item shown.
        useItemBtn.onClick.RemoveAllListeners();
        useItemBtn.onClick.AddListener(() => {
            inventory.UseItem(item.itemId);
        });

        image.sprite = item.itemImage;
        image.color = item.thumbColor;
        description.text = item.description;
        nameTxt.text = item.name;

        EnablePanel();
        animator.SetTrigger("UseItemAnim");
    }

    public void DisablePanel() {
        panelParent.SetActive(false);
    }
    public void EnablePanel() {
        panelParent.SetActive(true);
    }
}
