/*
 * Holds the ordered waypoint transforms of one authored flight path.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFlyPath : MonoBehaviour
{
    public List<Transform> listTrans;
}
