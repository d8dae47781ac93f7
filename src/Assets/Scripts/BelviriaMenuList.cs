/*
 * Base list entry with an id, an index and overridable selection hooks.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaMenuList : MonoBehaviour {

    public string   id;
    public int      listIndex;

    public virtual void Selected()
    {

    }

    public virtual void Deselected()
    {

    }
}
