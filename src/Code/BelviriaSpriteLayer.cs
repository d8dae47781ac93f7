/*
 * Copies an inspector sorting layer and order onto the renderer that fits the selected object
 * kind, once at Awake, then disables the component.
 */
using UnityEngine;

public class BelviriaSpriteLayer : BelviriaMonoBehaviour
{
    public string sortingLayer;
    public int sortingOrder;

    public SpriteType spriteType;

    public enum SpriteType
    {
        EllipsolidParticle,
        Object3D,
        Trail,
        ShurickenParticle
    }

    /// <summary>
    /// ContextMenu lets the same method be run from the inspector in the editor, which also
    /// disables the component.
    /// </summary>
    [ContextMenu("SetLayer")]
    void Awake()
    {
        switch (spriteType)
        {
            case SpriteType.EllipsolidParticle:
                ParticleRenderer pR = GetComponent<ParticleRenderer>();
                if (pR != null)
                {
                    pR.sortingLayerName = sortingLayer;
                    pR.sortingOrder = sortingOrder;
                }
                break;
            case SpriteType.Object3D:
                MeshRenderer mR = GetComponent<MeshRenderer>();
                if (mR != null)
                {
                    mR.sortingLayerName = sortingLayer;
                    mR.sortingOrder = sortingOrder;
                }
                break;
            case SpriteType.Trail:
                // The Trail kind changes nothing.
                break;
            case SpriteType.ShurickenParticle:
                // This branch has no null check, so the object must carry a ParticleSystem.
                ParticleSystem shuriPS = GetComponent<ParticleSystem>();
                shuriPS.GetComponent<Renderer>().sortingLayerName = sortingLayer;
                shuriPS.GetComponent<Renderer>().sortingOrder = sortingOrder;
                break;

        }

        // Disabling the component leaves the applied sorting values in place.
        this.enabled = false;
    }
}
