using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each corner of a triangle and follows the other corners its trigger touches, so the
/// triangle knows which of its corners it can pivot over.
/// </summary>
public class CornerTriggerScript : MonoBehaviour
{
    private List<GameObject> touchingCorners = new List<GameObject>();

    /// <summary>
    /// True while this corner touches an active corner of another triangle (corners turned off
    /// inside an attached group don't count)
    /// </summary>
    public bool IsConnected()
    {
        for (int i = 0; i < touchingCorners.Count; i++)
        {
            if (touchingCorners[i] != null && touchingCorners[i].activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER) && !touchingCorners.Contains(other.gameObject))
        {
            touchingCorners.Add(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        touchingCorners.Remove(other.gameObject);
    }
}
