/*
 * Each frame while aiming and the game is playing, turns this object about Z toward the player
 * plus offset, by at most trackSpeed × trackSpeedMult degrees per second, or straight to it when
 * trackSpeed is 0 or less, then clamps the local angle. StartAim kills any running return tween
 * before tracking resumes, so the two never fight over the rotation. StopAim stops tracking and
 * tweens the local rotation back to zero over recoverTime.
 */
using UnityEngine;

using DG.Tweening;


public class MGModuleAim : MonoBehaviour
{
	public bool aimOnStart;
	public float minAngle = -15, maxAngle = 60, trackSpeed = 180, recoverTime = 1;
	private float toAngle, curAngle, myAngle;
	public float offset;
	[HideInInspector] public float trackSpeedMult = 1;
	private bool isAiming;
	private Tween twn;


	private void Update()
	{
		if (isAiming)
		{
			if(GameManager.state != GameManager.State.Playing) return;

			toAngle = UbhUtil.GetAngleFromTwoPosition(transform, PlayerController.Instance.transform, UbhUtil.AXIS.X_AND_Y) + offset;

			//Biến góc bằng góc của bộ phận aim đó
			myAngle = transform.eulerAngles.z;

			if (trackSpeed > 0)
				curAngle = Mathf.MoveTowardsAngle(myAngle, toAngle, Time.deltaTime * trackSpeed * trackSpeedMult);
			else
				curAngle = toAngle;

			transform.SetEulerAnglesZ(curAngle);

			// Local Z from 0 to 180 counts as positive and is capped at maxAngle. Above 180 it is
			// negative, so minAngle -15 becomes a floor of 345. A limit of exactly 0 turns that
			// side's clamp off.
			if (transform.localRotation.eulerAngles.z <= 180)
			{
				if (maxAngle != 0)
					if (transform.localRotation.eulerAngles.z > maxAngle) transform.SetLocalEulerAnglesZ(maxAngle);
			}
			else
			{
				if (minAngle != 0)
					if (transform.localRotation.eulerAngles.z < 360 + minAngle) transform.SetLocalEulerAnglesZ(360 + minAngle);
			}
		}
	}

	private void Start()
	{
		if (aimOnStart)
			StartAim();
	}

	public void StartAim()
	{
		if (!enabled)
			return;

		if (twn != null && twn.IsPlaying())
			twn.Kill();

		isAiming = true;
	}

	public void StopAim()
	{
		isAiming = false;

		// quay về góc view = 0.... ở 1 khoảng thời gian ease nhất định.
		twn = transform.DOLocalRotate(Vector3.zero, recoverTime);
	}
}
