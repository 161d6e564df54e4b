using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives as a child of a bird. The first touch during flight fires the item's action, and the
/// control deactivates once the bird collides.
/// </summary>
public class ItemControll : MonoBehaviour {
    public SpriteRenderer thumbRender;
    private BirdStateManager birdStateManager;

    [Header("What to get from db")]
    public bool colorInParticles;

    [Header("What to get from db")]
    public bool spriteInSprite;
    
    [Header("What to get from db")]
    public bool colorInSprite;


    [Header("For thumb with animation")]
    public bool withAnimation;

    private bool itemIsSet;

    private Item itemDb;
    private GameObject itemObj;
    private SpellTrail spellTrail;
    private Animator animator;


    public void StartItemControll(Item item){
        itemDb = item;

        if(itemDb == null){
            Debug.LogError("Item nao encontrado no DB");
            return;
        }

        // Must run after the control is parented to the bird, because the state manager is looked
        // up in the parents.
        birdStateManager = GetComponentInParent<BirdStateManager>();

        if(colorInParticles){
            ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
            var psMain = ps.main;
            psMain.startColor = itemDb.thumbColor;
        }

        if(spriteInSprite){
            thumbRender.sprite = itemDb.thumbImage;
        }

        if(colorInSprite){
            thumbRender.color = itemDb.thumbColor;
        }

        if(withAnimation){
            StartCoroutine(AnimationLoop());
        }

        InstantiateItemFromResources(item);
    }

    private void Update()
    {
        if(itemIsSet){
            if(birdStateManager.currentProjectileState == CurrentProjectileState.FLYING){
                // Only the Began phase of the first touch counts, and itemIsSet is cleared before
                // the action, so each item fires once.
                if(Input.touchCount > 0){
                    if(Input.GetTouch(0).phase == TouchPhase.Began){
                        itemIsSet = false;

                        switch (itemDb.itemType)
                        {
                            case Item.ItemType.Potion:
                                PotionAction();
                                break;

                            case Item.ItemType.Spell:
                                SpellAction();
                                break;

                            case Item.ItemType.MagicObj:
                                MagicObjAction();
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            else if(birdStateManager.currentProjectileState == CurrentProjectileState.COLLIDED){
                // If the bird collides before any touch, the item is discarded unused.
                itemIsSet = false;
                DisableItemControll();
            }
        }
    }

    private void PotionAction()
    {
        Transform bird = transform.parent;
        // The item object appears where the bird is at the moment of the touch.
        itemObj.transform.position = bird.position;
        itemObj.SetActive(true);
        
        DisableItemControll();
    }

    private void SpellAction()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 forceDir = mousePos - new Vector2(transform.position.x, transform.position.y);
        forceDir.Normalize();

        Transform bird = transform.parent;
        itemObj.transform.position = bird.position;
        itemObj.SetActive(true);

        // Setting TouchPos starts the trail moving toward this world point.
        spellTrail.TouchPos = mousePos;
        
        DisableItemControll();
    }

    private void MagicObjAction(){
        DisableItemControll();
    }

    //Spells Thumbs
    private IEnumerator AnimationLoop()
    {
        animator = GetComponent<Animator>();

        // This relies on the enum's declaration order. The animation is retriggered every 2
        // seconds while the state is declared before FLYING.
        while(birdStateManager.currentProjectileState < CurrentProjectileState.FLYING){
            animator.SetTrigger("goAnim");
            yield return new WaitForSeconds(2);
        }
    }

    private void InstantiateItemFromResources(Item item){
        string path = string.Empty;

        if(item.itemType == Item.ItemType.Spell){
            // Spells always load "Inventory/Itens/SpellTrail". Other types load type plus id, for
            // example Potion with id 1 gives "Inventory/Itens/Potion1".
            path = "Inventory/Itens/" + item.itemType.ToString() + "Trail";
            InstantiateItem(path);
            
            if(itemObj != null && itemObj.GetComponent<SpellTrail>() != null){
                spellTrail = itemObj.GetComponent<SpellTrail>();
                spellTrail.ItemDb = item;
            }
            else{
                // Without a SpellTrail there is nothing to aim, so the control is turned off.
                DisableItemControll();
            }
        }
        else{
            path = "Inventory/Itens/" + item.itemType.ToString() + item.itemId.ToString();
            InstantiateItem(path);
        }

    }

    private void InstantiateItem(string path){
        if(Resources.Load(path, typeof(GameObject)) == null){
            DisableItemControll();
            Debug.Log("Nenhum item deste tipo foi encontrado em Resources :: InstantiateItem()");
            return;
        }

        itemObj = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        // The object is parented to the bird's parent so it does not move with the bird. It stays
        // inactive until the action shows it.
        itemObj.transform.SetParent(transform.parent.parent);
        itemObj.SetActive(false);

        // itemIsSet becomes true only after a prefab was instantiated, and Update does nothing
        // until then.
        itemIsSet = true;
    }

    private void DisableItemControll(){
        // Deactivating the object also stops Update and the AnimationLoop coroutine.
        gameObject.SetActive(false);
    }
}
