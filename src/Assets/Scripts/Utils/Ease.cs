using UnityEngine;

public enum EaseType
{
	Linear,
	EaseInOut
}

/// <summary>
/// Maps the time of a movement (0..1) to its progress (0..1).
/// </summary>
public delegate float Easer(float _t);

public static class Ease
{
	public static Easer FromType(EaseType _type)
	{
		switch (_type)
		{
			case EaseType.EaseInOut:
				return EaseInOut;
			default:
				return Linear;
		}
	}

	public static float Linear(float _t)
	{
		return _t;
	}

	public static float EaseInOut(float _t)
	{
		_t = Mathf.Clamp01(_t);
		return _t * _t * (3 - 2 * _t);
	}
}
