using System;

/// <summary>
/// Plays the elements of a sequence object one after another.
/// </summary>
public class BehaviourSequence
{
	#region Parameters

	SequenceObject
		sequenceObject;
	SequenceElement
		currentElement;
	int
		currentIndex;

	#endregion

	public event Action OnEnd;

	#region Constructors

	public BehaviourSequence(SequenceObject _object)
	{
		sequenceObject = _object;
	}

	#endregion

	#region Public methods

	public void Update()
	{
		if(currentElement == null)
		{
			currentElement = sequenceObject.GetElementAt(currentIndex);
			if(currentElement == null)
				return;

			currentElement.OnEnd = HandleElementEnd;
			currentElement.Begin(sequenceObject);
		}

		currentElement.Update();
	}

	/// <summary>
	/// Rewinds to the first element, which begins on the next update.
	/// </summary>
	public void Reset()
	{
		if(currentElement != null)
		{
			currentElement.OnEnd = null;
			currentElement.End();
			currentElement = null;
		}

		currentIndex = 0;
	}

	#endregion

	#region Private methods

	void HandleElementEnd()
	{
		currentElement.OnEnd = null;
		currentElement.End();
		currentElement = null;
		currentIndex++;

		if(sequenceObject.GetElementAt(currentIndex) == null && OnEnd != null)
			OnEnd();
	}

	#endregion
}
