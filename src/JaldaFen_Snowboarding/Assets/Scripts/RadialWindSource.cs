using UnityEngine;

/// <summary>
/// Pushes the player within its radius away from itself, less with distance and less again near an enemy.
/// </summary>
public class RadialWindSource : MonoBehaviour
{
	#region Inspector Variables
	[SerializeField]
	private Player player;

	[SerializeField]
	private float radius = 3;

	[SerializeField]
	private float strength = 0.5f;

	[SerializeField]
	[Range(0, 1)]
	private float closeToEnemyFactor = 0.3f;
	#endregion

	private bool isCloseToEnemy;

	public void setIsCloseToEnemy(bool _isCloseToEnemy) {
		isCloseToEnemy = _isCloseToEnemy;
	}

	void FixedUpdate() {
		Vector3 offset = player.BaseTransform.position - transform.position;
		float distance = offset.magnitude;
		if (distance >= radius) {
			return;
		}
		float push = strength * (1 - distance / radius);
		if (isCloseToEnemy) {
			push *= closeToEnemyFactor;
		}
		player.AddVelocity(offset.normalized * push);
	}
}
