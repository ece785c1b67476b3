// Stand-in for the Unity engine (not rebuilt): LineRenderer, a plain holder of its points and widths; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        /// <summary>Tiling of the line's texture along and across it.</summary>
        public Vector2 textureScale { get; set; } = Vector2.one;

        public int positionCount
        {
            get => positions.Count;
            set
            {
                int n = Mathf.Max(value, 0);
                while (positions.Count > n) positions.RemoveAt(positions.Count - 1);
                while (positions.Count < n) positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= positions.Count)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return positions[index];
        }
    }
}
