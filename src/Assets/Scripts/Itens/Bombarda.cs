/*
 * Runs a short blast. The PointEffector2D is kept off from Awake, switched on with the sound at
 * Start, left on for 0.6 s, and the object is deactivated one second later. The particle start
 * colour comes from ItemObj.colorThumb, which is why ItemObj is required.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(ItemObj))] //Vai forçar o unity a colocar esse componente GO nesse script
public class Bombarda : MonoBehaviour {
    private PointEffector2D pointEffector;
    private AudioSource audioSource;
    private ItemObj itemObjScript;
    
    private void Awake()
    {
        itemObjScript = GetComponent<ItemObj>();
        pointEffector = GetComponent<PointEffector2D>();
        // Off until Start, so no force acts before the colour is set and the timer runs.
        pointEffector.enabled = false;
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        StartColor(itemObjScript.colorThumb);
        StartCoroutine(TimeToDie());
    }

    private void StartColor(Color colorThumb){
        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
        var psMain = ps.main;
        psMain.startColor = colorThumb;
    }

    private IEnumerator TimeToDie(){
        pointEffector.enabled = true;
        audioSource.Play();
        
        yield return new WaitForSeconds(0.6f);
        pointEffector.enabled = false;
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
