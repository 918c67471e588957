/*
 * An empty MonoBehaviour whose Main method does nothing.
 */
using UnityEngine;

[System.Serializable]
public class FortunasGamble : MonoBehaviour
{
    public virtual void Main(){}
}
