using UnityEngine;

namespace PeldaDex.Shared
{
    /// Stands over a shown panel so the game's own interface doesn't take its clicks, and tells
    /// whether the mouse is on a rect.
    public sealed class ClickBlocker
    {
        private readonly GameObject _blocker;

        public ClickBlocker(string name)
        {
            _blocker = new GameObject(name);
            _blocker.SetActive(false);
        }

        /// Follows the panel: there while it shows, gone when it doesn't.
        public void Update(bool shown, Rect screenRect)
        {
            if (_blocker == null) return;
            _blocker.SetActive(shown);
            _blocker.transform.position = new Vector3(screenRect.x, screenRect.y, 0f);
        }

        public void Destroy() => Object.Destroy(_blocker);

        /// The rect is in screen pixels from the top left; the mouse counts from the bottom left.
        public static bool MouseIn(Rect screenRect)
        {
            Vector3 mouse = Input.mousePosition;
            return screenRect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }
}
