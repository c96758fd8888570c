using UnityEngine;

/// <summary>
/// Marks a pickable that weighs on a scale; the pickable switches it on while active.
/// </summary>
public class ScaleBehaviour : MonoBehaviour
{
}
