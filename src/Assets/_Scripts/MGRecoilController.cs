/*
 * Applies knockback to a container. Shots call Recoil to add up offsets, and LateUpdate moves the
 * container by the total once. On frames with no new recoil, it eases the container's local
 * position back to zero. Awake makes this the controller of every child UbhBaseShot, inactive ones
 * included, that has no controller yet.
 */
using UnityEngine;

public class MGRecoilController : MonoBehaviour
{
	[HideInInspector] public UbhBaseShot[] allShots;
	[Tooltip("The dedicated container used for applying recoil knockback.")]
	public Transform recoilContainer; //the container to use for knockback recoil, usually the body
	[Tooltip("How quickly this unit can recover from recoil.")]
	public float recoilRecoverSpeed = 1;
	private Vector3 recoilDir = Vector3.zero; //recoil movement


	private void Awake()
	{
		if (recoilContainer == null) recoilContainer = transform;

		allShots = GetComponentsInChildren<UbhBaseShot>(true);

		//delegate recoil for all attacks
		if (allShots != null)
			foreach (UbhBaseShot shot in allShots)
				if (shot.recoilCtrl == null) shot.recoilCtrl = this;
	}

	private void LateUpdate()
	{
		if (recoilContainer != null)
		{
			//handles recoil knockback (1st)
			if (recoilDir != Vector3.zero)
			{
				recoilContainer.localPosition += recoilDir;
				recoilDir = Vector3.zero;
			}
			else if (recoilContainer.localPosition != Vector3.zero)
			{
				// Each frame closes deltaTime × speed of the remaining gap: about 1.7 percent at
				// speed 1 and 60 fps.
				recoilContainer.localPosition = Vector3.Lerp(recoilContainer.localPosition, Vector3.zero, Time.deltaTime * recoilRecoverSpeed);
			}
		}
	}

	public void Recoil(Vector3 direction)
	{
		recoilDir += direction;
	}
}
