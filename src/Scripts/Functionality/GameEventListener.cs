/*
 * Registers with its GameEvent while enabled and runs the inspector-set response when that event
 * triggers; disabled listeners are not called.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{
    [SerializeField] private GameEvent gameEvent;
    [SerializeField] private UnityEvent response;

    private void OnEnable() { gameEvent.AddListener(this); }
    private void OnDisable() { gameEvent.RemoveListener(this); }
    public void OnEventTrigger() { response.Invoke(); }
}
