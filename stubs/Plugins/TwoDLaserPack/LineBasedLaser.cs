// Replacement for the 2D Laser Pack asset (TwoDLaserPack), as the game's makers modified it; not served by any
// registry: called members only. While its object is active the laser ray-casts along its right vector: the beam
// (laserLineRenderer, in local space) ends where the ray hits, the hit spark plays there, and the arc lightning
// (laserLineRendererArc) runs along the beam within its arc limits.
using UnityEngine;

namespace TwoDLaserPack
{
    public class LineBasedLaser : MonoBehaviour
    {
        // The main beam and the arc lightning around it.
        public LineRenderer laserLineRenderer;
        public LineRenderer laserLineRendererArc;
        // The effect shown where the beam hits.
        public ParticleSystem hitSparkParticleSystem;
        // How far the beam reaches when it hits nothing.
        public float maxLaserRaycastDistance = 20f;
        // The layers the beam hits.
        public LayerMask mask = Physics2D.DefaultRaycastLayers;
        // How low and how high the arc lightning may swing.
        public float laserArcMaxYDown;
        public float laserArcMaxYUp;

        // The makers' own: width scales of the beam's start and end, and the beam texture's tiling per unit of
        // length with the bounds the game keeps it in.
        public float laserStartScale = 1f;
        public float laserEndScale = 1f;
        public float laserTexScale = 1f;
        public float minLaserTexScale = 0.1f;
        public float maxLaserTexScale = 1f;
        // The makers' own: extra parts of the laser (side beams), the first n of them shown by ActiveSubList(n).
        public GameObject[] subList = new GameObject[0];

        void Update()
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, maxLaserRaycastDistance, mask);
            float length = hit.collider != null ? hit.distance : maxLaserRaycastDistance;

            if (laserLineRenderer != null)
            {
                laserLineRenderer.positionCount = 2;
                laserLineRenderer.SetPosition(0, Vector3.zero);
                laserLineRenderer.SetPosition(1, new Vector3(length, 0f, 0f));
                laserLineRenderer.textureScale = new Vector2(length * laserTexScale, 1f);
            }
            if (laserLineRendererArc != null) SetArcVertices(length);

            if (hitSparkParticleSystem != null)
            {
                if (hit.collider != null)
                {
                    hitSparkParticleSystem.transform.position = hit.point;
                    if (!hitSparkParticleSystem.isPlaying) hitSparkParticleSystem.Play();
                }
                else if (hitSparkParticleSystem.isPlaying)
                {
                    hitSparkParticleSystem.Stop();
                }
            }
        }

        // One vertex per unit of beam length, swinging on a sine within the arc limits.
        void SetArcVertices(float length)
        {
            int segments = Mathf.Max(2, Mathf.CeilToInt(length) + 1);
            laserLineRendererArc.positionCount = segments;
            laserLineRendererArc.SetPosition(0, Vector3.zero);
            for (int i = 1; i < segments; i++)
            {
                float x = Mathf.Min(i, length);
                float y = i == segments - 1 ? 0f : Mathf.Clamp(Mathf.Sin(i + Time.time * Random.Range(0.5f, 1.3f)), laserArcMaxYDown, laserArcMaxYUp);
                laserLineRendererArc.SetPosition(i, new Vector3(x, y, 0f));
            }
        }

        // The makers' own: shows the first count parts of subList and hides the rest.
        public void ActiveSubList(int count)
        {
            for (int i = 0; i < subList.Length; i++)
                if (subList[i] != null) subList[i].SetActive(i < count);
        }

        // The makers' own: the arc lightning's limits below and above the beam.
        public void SetArcY(float down, float up)
        {
            laserArcMaxYDown = down;
            laserArcMaxYUp = up;
        }
    }
}
