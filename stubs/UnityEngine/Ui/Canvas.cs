/*
 * Stands in for Unity's Canvas, CanvasGroup and RenderMode: plain data holders (nothing is drawn).
 */
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode _RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera _WorldCamera;

        public RenderMode renderMode
        {
            get { return _RenderMode; }
            set { _RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return _WorldCamera; }
            set { _WorldCamera = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _Alpha = 1f;
        [SerializeField] private bool _Interactable = true;

        public float alpha
        {
            get { return _Alpha; }
            set { _Alpha = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Only stored in this stub, unlike Unity, where setting it false also makes every
        /// Selectable under the group non-interactable.
        /// </summary>
        public bool interactable
        {
            get { return _Interactable; }
            set { _Interactable = value; }
        }
    }
}
