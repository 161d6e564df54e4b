/*
 * Wires its Button to open the HorizontalPanelUI panel with the same id. UpdateUI makes the button
 * clickable only when that panel counts at least one activated slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalButtons : MonoBehaviour {
    public int id;

    private Button button;
    private HorizontalPanelUI horizontalPanel;

    private void Awake() {
        button = GetComponent<Button>();
        horizontalPanel = FindObjectOfType<HorizontalPanelUI>();
        button.onClick.AddListener(() => {
            horizontalPanel.OpenPanel(id);
        });
    }

    public void UpdateUI() {
        button.interactable = horizontalPanel.CountActivatedSlots(id) > 0;
    }
}
