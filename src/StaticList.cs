using UnityEngine;

/// <summary>
/// Main does nothing; this component carries no behaviour.
/// </summary>
[System.Serializable]
public class StaticList : MonoBehaviour {

    //-- mono (start) --//
    public virtual void Main () {}
    //-- mono (end) --//
}
