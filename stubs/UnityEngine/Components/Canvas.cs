/*
 * Stand-ins for Unity's Canvas and CanvasGroup. Nothing is laid out or drawn: a Canvas is only
 * a type, and a CanvasGroup keeps whether its UI takes clicks and can be used.
 */
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        internal Canvas()
        {
        }
    }

    public sealed class CanvasGroup : Component
    {
        private bool _blocksRaycasts = true;
        private bool _interactable = true;

        internal CanvasGroup()
        {
        }

        public bool blocksRaycasts
        {
            get { return _blocksRaycasts; }
            set { _blocksRaycasts = value; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }
    }
}
