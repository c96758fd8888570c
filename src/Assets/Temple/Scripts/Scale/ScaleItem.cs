/*
 * Per-item data for the scale: the pending state, its timestamp, and a weight that defaults to 1.
 */
using UnityEngine;

public class ScaleItem : MonoBehaviour {

    public float updateTime;
    public bool state;

    public int weight = 1;
}
