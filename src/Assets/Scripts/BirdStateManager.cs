/*
 * Holds a bird's order index and its projectile state, which the other bird scripts read and set.
 */
using UnityEngine;

public class BirdStateManager : MonoBehaviour {
    public int startIndex;    

    public CurrentProjectileState currentProjectileState { get; set; }

    public int StartIndex {
        get {
            return this.startIndex;
        }
        set {
            this.startIndex = value;
        }        
    }   
}
