/*
 * Sets or clears the shared showCutScene flag.
 */
using UnityEngine;

public class OnOffCut : MonoBehaviour
{
    public BooleanReference showCutScene;
    public void OnCutScene()
    {
        showCutScene.IsTrue = true;
    }
    public void OffCutScene()
    {
        showCutScene.IsTrue = false;
    }
}
