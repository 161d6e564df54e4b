/*
 * Shows one category panel at a time by turning off the Mask under the chosen category while the
 * other categories keep theirs on. It closes everything again four seconds later. The category
 * list is gathered once in Awake, sorted by id and shared by every method, so Start and OpenPanel
 * walk the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HorizontalPanelUI : MonoBehaviour {
    private List<CategoryParentPanel> categories;
    [SerializeField]
    private bool panelOpen;

    private void Awake()
    {
        categories = new List<CategoryParentPanel> (FindObjectsOfType<CategoryParentPanel> ());
        // Sorting by id lets CountActivatedSlots index the list by position, so position 0 is the
        // lowest id.
        categories = categories.OrderBy (x => x.id).ToList ();
    }


    private void Start()
    {
        foreach (CategoryParentPanel cat in categories){
            cat.GetComponentInChildren<Mask>().enabled = true;
        }
    }


    public void OpenPanel(int id){
        foreach (CategoryParentPanel cat in categories){
            if(cat.id == id){
                this.panelOpen = true;
                cat.GetComponentInChildren<Mask>().enabled = false;
                StopAllCoroutines(); //O timer de um panel aberto antes não fecha este
                StartCoroutine(TimeToDisable());
            }else{
                cat.GetComponentInChildren<Mask>().enabled = true;
            }
        }
    }

    public int CountActivatedSlots(int id){
        // Indexes by list position, not by matching the id field. The slot objects are the
        // children of the category's first child.
        Transform parent = categories[id].transform.GetChild(0);
        int totalActivated = 0;
        
        foreach(Transform child in parent){
            if(child.gameObject.activeSelf){
                totalActivated++;
            }
        }
        return totalActivated;
    }

    private IEnumerator TimeToDisable(){
        yield return new WaitForSeconds(4f);
        // Re-run with 999, every category whose id is not 999 gets its Mask enabled again.
        OpenPanel(999);
    }

}
