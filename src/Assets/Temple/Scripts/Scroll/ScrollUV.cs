/*
 * Scrolls the renderer's main texture along u at scrollSpeed units per second.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {

    [SerializeField] private float scrollSpeed;

    private float offset;

    private void Update()
    {
        if (renderer != null)
        {
        	offset += Time.deltaTime * scrollSpeed;
        	offset = fixOffset(offset);
        	renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
        }
    }

    /// <summary>
    /// Takes whole units off the offset so it stays within one unit of zero in the scroll
    /// direction: with a positive speed 2.3 becomes 0.3, and with a zero or negative speed -2.5
    /// becomes -0.5.
    /// </summary>
    protected float fixOffset(float val)
    {
        if (scrollSpeed > 0)
        {
            for (; val > 1f; val--)
            {
            }
        }
        else
        {
            for (; val < -1f; val++)
            {
            }
        }

        return val;
    }
}
