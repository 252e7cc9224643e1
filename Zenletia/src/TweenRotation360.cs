using UnityEngine;

/// <summary>
/// Tweens localRotation by Euler angles, each moving straight from from to to; unlike a turn
/// between two rotations, from 0 to 360 on z makes one full turn.
/// </summary>
public class TweenRotation360 : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
