/*
 * Holds a row's data index and type id; the one-argument Reload changes only the type and keeps
 * the stored index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfinityVerticleItem : MonoBehaviour
{
    public int typeId;

    private int index;

    public void Reload(int index, int typeId)
    {
        this.index = index;
        this.typeId = typeId;
    }

    public void Reload(int typeId)
    {
        this.typeId = typeId;
        Reload(index, this.typeId);
    }
}
