/*
 * At Start, computes the most score a level can give by adding up scoreValue of every active
 * Structure, plus every TargetDamage when the world is 3. AvailableScore exposes the total
 * read-only.
 */
using UnityEngine;

public class LevelTotalScore : MonoBehaviour
{
    private Structure[] structures;
    private TargetDamage[] enemies;
    private int availableScore;
    public int AvailableScore{
        get{
            return availableScore;
        }
    }
    void Start()
    {
        int worldId = PlayerPrefsManager.Instance.WorldId;
        structures = FindObjectsOfType<Structure>();        
        for (int i = 0; i < structures.Length; i++)
        {
            availableScore += structures[i].scoreValue;
        }
        if(worldId == 3){
            enemies = FindObjectsOfType<TargetDamage>();
            for (int i = 0; i < enemies.Length; i++)
            {
                availableScore += enemies[i].scoreValue;
            }
        }
    }
}
