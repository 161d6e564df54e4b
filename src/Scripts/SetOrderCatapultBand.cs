/*
 * Start runs as a coroutine: it waits 2 s, then sets the band LineRenderer's sortingOrder to 27.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetOrderCatapultBand : MonoBehaviour {

	public LineRenderer lineRender;

	IEnumerator Start () {
		yield return new WaitForSeconds(2f);
		lineRender.sortingOrder = 27;
	}
}
