/*
 * Makes a trail renderer hit things. Each physics step, it box-casts along every segment of the
 * trail against a layer mask. It removes repeat hits on the same collider, plays a hit effect at
 * each hit point, and passes the hits to a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MGTrailCollider : MonoBehaviour
{
    public TrailRenderer tr;

    public int maxPoints = 100;

    public Action<RaycastHit2D[]> onCollide;

    /// <summary>
    /// The buffer size caps how many trail points are read. It is set up in Init from maxPoints.
    /// </summary>
    private Vector3[] points;

    public float width = 1f;

    public int count;

    public LayerMask layer;

    public ParticleSystem psHit;

    private Vector2 size;

    private List<RaycastHit2D> hits = new List<RaycastHit2D>();

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        if (tr == null)
        {
            tr = GetComponent<TrailRenderer>();
        }
        points = new Vector3[maxPoints];
        size = new Vector2(width, width);
    }

    private void FixedUpdate()
    {
        Test();
    }

    public void Test()
    {
        // GetPositions fills at most the buffer length and returns the count it wrote.
        count = tr.GetPositions(points);
        if (count >= 2)
        {
            hits.Clear();
            for (int i = 1; i < count; i++)
            {
                // Each segment is cast from the newer point i back toward point i - 1, across
                // exactly the segment's length.
                Vector2 v = points[i - 1] - points[i];
                RaycastHit2D[] array = Physics2D.BoxCastAll(points[i], size, 0f, v, v.magnitude, layer);
                if (array.Length != 0)
                {
                    foreach (RaycastHit2D item in array)
                    {
                        hits.Add(item);
                    }
                }
            }

            if (hits.Count > 0)
            {
                // Groups by collider and keeps the first hit of each, so a collider crossed by
                // several segments is reported once.
                OnCollide((from h in hits
                    group h by h.collider into g
                    select g.First()).ToArray());
            }
        }
    }

    private void OnCollide(RaycastHit2D[] rcHits)
    {
        if (psHit != null && rcHits.Length > 0)
        {
            foreach (RaycastHit2D raycastHit2D in rcHits)
            {
                // The one particle system is moved to each hit point in turn and played there.
                psHit.transform.position = raycastHit2D.point;
                psHit.Play();
            }
        }

        onCollide?.Invoke(rcHits);
    }
}
