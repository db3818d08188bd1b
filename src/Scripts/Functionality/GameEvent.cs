/*
 * Asset-based event: listeners register themselves, and Trigger calls each registered listener's
 * response.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New Game Event", menuName = "Game Event", order = 52)]
public class GameEvent : ScriptableObject
{
    List<GameEventListener> listeners = new List<GameEventListener>();

    public void Trigger()
    {
        // Backwards iteration keeps the loop valid if a listener unregisters itself during its
        // response.
        for (int i = listeners.Count - 1; i >= 0; i--)
            listeners[i].OnEventTrigger();
    }

    public void AddListener(GameEventListener listener) { listeners.Add(listener); }
    public void RemoveListener(GameEventListener listener) { listeners.Remove(listener); }
}
