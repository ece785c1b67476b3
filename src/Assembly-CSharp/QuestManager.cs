/*
 * Component whose Start and Update methods are empty.
 */
using UnityEngine;

public class QuestManager : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
