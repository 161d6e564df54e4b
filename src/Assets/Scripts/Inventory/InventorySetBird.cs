/*
 * Attaches an item's controller prefab to the bird in play, waiting until a bird can take it.
 * EquipBird raises itemInUse, then reads the bird's projectile state and either waits for the
 * catapult or waits for the next bird. AddItemInBird then loads the prefab from Resources by item
 * type and parents it to that bird. The flag drops once that bird is flying. currentBird and
 * birdState are shared by the coroutines and are refreshed only through GetBirdComponents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventorySetBird : MonoBehaviour {

    public Database database;
    private GameObject itemCollectedPrefab;
    private BirdStateManager birdState;
    private Transform currentBird;

    /// <summary>
    /// True from the start of EquipBird until the equipped bird reaches FLYING, or only for one
    /// frame when the item id is unknown.
    /// </summary>
    private bool itemInUse;

    public bool ItemInUse => itemInUse;

    private void GetBirdComponents()
    {
        currentBird = GameManager.instance.CurrentBirdTransform();
        birdState = currentBird.GetComponent<BirdStateManager>();
    }

    public IEnumerator EquipBird(int collectedItemId){
        itemInUse = true;
        Item item = database.FindItemInDatabase(collectedItemId);
        
        if(item == null){
            // Waits one frame before clearing the flag and ending the coroutine.
            yield return null;
            itemInUse = false;
            yield break;
        }
        
        GetBirdComponents();

        // IDLE waits on the same bird until it is IN_CATAPULT. FLYING, COLLIDED and DIE wait for a
        // later bird, because the current one can no longer take the item.
        switch (birdState.currentProjectileState)
        {
            case CurrentProjectileState.IDLE:
                yield return StartCoroutine(WaitOutIdle());
                AddItemInBird(currentBird, collectedItemId);
                break;

            case CurrentProjectileState.IN_CATAPULT:
                AddItemInBird(currentBird, collectedItemId);
                break;
            
            case CurrentProjectileState.FLYING:
                yield return StartCoroutine(GetNextBird());
                AddItemInBird(currentBird, collectedItemId);
                break;

            case CurrentProjectileState.COLLIDED:
                yield return StartCoroutine(GetNextBird());
                AddItemInBird(currentBird, collectedItemId);
                break;

            case CurrentProjectileState.DIE:
                yield return StartCoroutine(GetNextBird());
                AddItemInBird(currentBird, collectedItemId);
                break;
        }
    }

    private IEnumerator WaitOutIdle()
    {
        yield return new WaitUntil(()=> birdState.currentProjectileState == CurrentProjectileState.IN_CATAPULT);
    }

    private IEnumerator GetNextBird()
    {
        // birdState still points at the old bird here, so its startIndex is the reference. Once
        // GameManager's current index passes it, the components are read again for the new bird.
        yield return new WaitUntil(() => GameManager.instance.CurrentBirdIndex() > birdState.startIndex);
        GetBirdComponents();
    }

    private void AddItemInBird(Transform bird, int collectedItemId){
        Item item = database.FindItemInDatabase(collectedItemId);

        if(item == null){
            Debug.Log("Item " + collectedItemId + " não foi encontrado no Database :: InventorySetBird.AddItemInBird()");
            return;
        }

        // An item type named T gives the path Inventory/ItemControll/TItemCtrl.
        string path = "Inventory/ItemControll/" + item.itemType.ToString() + "ItemCtrl";

        if(Resources.Load(path, typeof(GameObject)) == null){
            Debug.Log("Nenhum item deste tipo foi encontrado em Resources :: InventorySetBird.AddItemInBird()");
            return;
        }

        GameObject itemObj = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        // Zero local position and unit local scale put the controller at the bird's centre at the
        // bird's own scale.
        itemObj.transform.SetParent(bird);
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = Vector3.one;

        ItemControll itemScript = itemObj.GetComponent<ItemControll>();
        itemScript.StartItemControll(item);
        StartCoroutine(ChecksIfItemIsInUse());
    }

    private IEnumerator ChecksIfItemIsInUse()
    {
        // birdState is the bird that just got the item, so the flag clears when that bird is
        // launched.
        yield return new WaitUntil(()=> birdState.currentProjectileState == CurrentProjectileState.FLYING);
        itemInUse = false;
    }

}
