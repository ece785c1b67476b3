// Stand-in for the Unity engine (not rebuilt): UnityEngine.UI layout groups, plain components; nothing is laid out.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : Behaviour
    {
    }
}
