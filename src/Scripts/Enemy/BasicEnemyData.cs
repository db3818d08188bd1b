/*
 * ScriptableObject asset holding an enemy's state flags and movement tuning; every component that
 * references the same asset reads and writes the same values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BasicEnemyData", menuName = "Basic Enemy", order = 52)]
public class BasicEnemyData : ScriptableObject
{
    public bool triggered;
    public bool attacking;

    public float speed;
    public float rotationSpeed;
    public float range;

    /// <summary>
    /// Copies the two flags, speed and rotationSpeed from another asset; range keeps its current
    /// value.
    /// </summary>
    public void SetData(BasicEnemyData data)
    {
        triggered = data.triggered;
        attacking = data.attacking;
        speed = data.speed;
        rotationSpeed = data.rotationSpeed;
    }
}
