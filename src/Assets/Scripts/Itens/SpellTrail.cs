/*
 * Flies a coloured trail toward a touch point, then shows the item object riding with it. Setting
 * ItemDb colours the trail and particles and creates the item prefab hidden as a child. Setting
 * TouchPos starts the movement and the lifetime timer. Update eases toward the point and activates
 * the item once it is within 0.1 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellTrail : MonoBehaviour {
    private Vector2 touchPos;

    private bool toDo = false;
    /// <summary>
    /// Set when the item prefab is missing; Update then never moves the trail.
    /// </summary>
    private bool itemNull = false;
    
    /// <summary>
    /// Used both as the Lerp rate and as the lifetime in seconds, 10 s.
    /// </summary>
    const float speed = 10;

    private Item itemDb;
    private GameObject itemObj;

    public Item ItemDb{
        set{
            itemDb = value;
            StartComponents();
        }
    }

    public Vector2 TouchPos{
        set{
            touchPos = value;
            toDo = true;
            StartCoroutine(TimeTodie());
        }
    }

    private void StartComponents(){
        TrailRenderer trail = GetComponentInChildren<TrailRenderer>(true);
        trail.startColor = itemDb.thumbColor;

        ParticleSystem ps = GetComponentInChildren<ParticleSystem>(true);
        var psMain = ps.main;
        psMain.startColor = itemDb.thumbColor;

        InstantiateItemObj();
    }

    private IEnumerator TimeTodie(){
        yield return new WaitForSeconds(speed);
        gameObject.SetActive(false);
    }

    private void InstantiateItemObj(){
        // For an item type named T and id 3, this gives Inventory/Itens/T3.
        string path = "Inventory/Itens/" + itemDb.itemType.ToString() + itemDb.itemId.ToString();

        if(Resources.Load(path, typeof(GameObject)) == null){
            Debug.Log("Nenhum item deste tipo foi encontrado em Resources :: Spelltrail.InstantiateItemObj()");
            itemNull = true;
            return;
        }

        itemObj = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        itemObj.transform.SetParent(transform);
        itemObj.transform.position = transform.position;
        // Hidden until arrival; as a child it travels with the trail.
        itemObj.SetActive(false);

        itemObj.GetComponent<ItemObj>().colorThumb = itemDb.thumbColor;
    }

    private void Update() {
        if(toDo && !itemNull){
            // Each frame covers deltaTime times 10 of the remaining distance, about one sixth at
            // 60 fps, so the trail slows as it nears the point.
            transform.position = Vector3.Lerp(transform.position, touchPos, Time.deltaTime * speed);
            float distPosMouse = Vector3.Distance(transform.position, touchPos);

            if(distPosMouse < 0.1f){
                toDo = false;
                itemObj.SetActive(true);
            }
        }
    }
}
