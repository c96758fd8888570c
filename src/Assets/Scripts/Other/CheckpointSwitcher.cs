#region

using UnityEngine;
using System.Collections.Generic;

#endregion

#region

#endregion

#region

#endregion

#region

#endregion

/// <summary>
/// Class that controlls process of restoring player to checkpoints.
/// </summary>
public class CheckpointSwitcher : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	List<CheckpointVolume>
		checkpoints;

	Player
		player;

	int
		currentId;

	#endregion
	#region Constructors

	public CheckpointSwitcher()
	{
	}

	public List<CheckpointVolume> Checkpoints { get { return checkpoints; } set { checkpoints = value; } }

	#endregion


	#region Public methods

	/// <summary>
	/// Sets up switcher.
	/// </summary>
	/// <param name="_player">Current player.</param>
	public void Setup(Player _player)
	{
		player = _player;

		// clean from empty checkpoints
		for(int i = 0; i < checkpoints.Count; ++i)
		{
			if(checkpoints[i] == null)
			{
				checkpoints.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Goes to the next checkpoint.
	/// </summary>
	public void GoToNext()
	{
		if(checkpoints.Count == 0)
			return;

		// currentId starts at 0, so the first call moves to index 1. With 3 checkpoints it cycles
		// 0→1→2→0.
		do
		{
			currentId = (currentId+1)%checkpoints.Count;
		}while(checkpoints[currentId] == null);

		// An active wind path is stopped before the player is moved, so it cannot keep acting on
		// the restored player.
		if(WindPathController.Instance.IsProcessing)
		{
			WindPathController.Instance.Terminate();
		}

		player.SetCheckpointPosition(checkpoints[currentId].RestorePosition.position);
		player.Restore();
	}

	/// <summary>
	/// Goes to the previous checkpoint.
	/// </summary>
	public void GoToPrevious()
	{
		if(checkpoints.Count == 0)
			return;

		do
		{
			currentId--;

			// Wraps from the first checkpoint to the last.
			if(currentId < 0)
				currentId = checkpoints.Count-1;
		}while(checkpoints[currentId] == null);

		if(WindPathController.Instance.IsProcessing)
		{
			WindPathController.Instance.Terminate();
		}

		player.SetCheckpointPosition(checkpoints[currentId].RestorePosition.position);
		player.Restore();
	}
	#endregion
}
