/*
 * Asset holding one bool that scenes and scripts can share; IsTrue reads and writes it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Boolean", menuName = "Boolean Reference", order = 51)]
public class BooleanReference : ScriptableObject
{
    [SerializeField] private bool isTrue;
    public bool IsTrue { get { return isTrue; } set { isTrue = value; } }
}
