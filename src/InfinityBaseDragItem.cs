/*
 * Base for reusable drag items that remember which data index they show; int.MinValue marks an
 * item not yet loaded.
 */
using UnityEngine;

public class InfinityBaseDragItem : MonoBehaviour
{
    int index = int.MinValue;

    public int Index
    {
        get
        {
            return index;
        }
        private set
        {
            index = value;
        }
    }
	
	public virtual void Reload(int _index)
	{
		Index = _index;
	}
	
	public virtual void SelfReload()
	{
		if (Index != int.MinValue)
		{
		}
	}
}
