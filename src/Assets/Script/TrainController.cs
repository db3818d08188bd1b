/*
 * Empty component with no members; CartScript looks it up on the object tagged "GameController".
 */
using UnityEngine;

public class TrainController : MonoBehaviour
{
}
