/*
 * On Awake, copies template data into runtime asset instances. Player and boolean data are copied
 * only when not respawning, so they carry over a respawn, while every fish instance is always
 * reset.
 */
using UnityEngine;

public class ResetScriptableObjects : MonoBehaviour
{
    public PlayerData player, playerInstance;
    public BooleanReference boolean, booleanInstance;
    public BasicEnemyData fish;
    public BasicEnemyData[] fishInstances;

    private void Awake()
    {
        if (!playerInstance.respawn)
        {
            playerInstance.SetData(player);
            booleanInstance.IsTrue = boolean.IsTrue;
        }

        foreach(var i in fishInstances)
        {
            i.SetData(fish);
        }
    }
}
