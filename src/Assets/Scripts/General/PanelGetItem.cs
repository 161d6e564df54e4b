/*
 * Shows a pop-up for a received item. SetPanelGetItem fills in the image, name, description and
 * quantity, shows the panel, fires its animation, and hides the panel again after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelGetItem : MonoBehaviour {
    public GameObject panelParent;
    public Image image;
    public Text txtName;
    public Text txtDescription;
    public Text txtQtd;

    Animator animator;

    private void Awake() {
        animator = GetComponent<Animator>();

        DisableParent();
    }

    public void SetPanelGetItem(Item item, int qtd) {
        DisableParent();

        image.sprite = item.itemImage;
        image.color = item.thumbColor;
        txtName.text = item.name;
        txtDescription.text = item.description;

        // For a qtd of 3 this shows "+ 3".
        txtQtd.text = "+ " + qtd.ToString();
        
        EnableParent();
        animator.SetTrigger("GetItemAnim");

        // Each call starts its own timer, and an earlier timer still hides the panel when it runs
        // out.
        StartCoroutine(DelayToDisablePanel(3));
    }

    IEnumerator DelayToDisablePanel(int timeDelay) {
        yield return new WaitForSeconds(timeDelay);
        DisableParent();
    }

    public void DisableParent() {
        panelParent.SetActive(false);
    }
    public void EnableParent() {
        panelParent.SetActive(true);
    }
}
