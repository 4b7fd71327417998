// Stands in for Unity: the Input System InputSystemUIInputModule. Each press of its move action
// moves the EventSystem's selection one step to the nearest Selectable that way, as automatic
// navigation does (no repeat while held, no pointer).
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        /// <summary>
        /// Only the move action exists here; Unity's module also has point, click, submit, cancel
        /// and other actions.
        /// </summary>
        public InputActionReference move { get; set; }

        private void OnEnable()
        {
            if (move == null)
            {
                return;
            }
            move.action.Enable();
            move.action.performed += OnMove;
        }

        private void OnDisable()
        {
            if (move != null)
            {
                move.action.performed -= OnMove;
            }
        }

        private void OnMove(InputAction.CallbackContext context)
        {
            EventSystem eventSystem = GetComponent<EventSystem>();
            GameObject selected = eventSystem != null ? eventSystem.currentSelectedGameObject : null;
            if (selected == null || !selected.activeInHierarchy)
            {
                return;
            }
            Vector2 value = context.ReadValue<Vector2>();
            Vector2 direction = Mathf.Abs(value.x) > Mathf.Abs(value.y) ? new Vector2(Mathf.Sign(value.x), 0f) : new Vector2(0f, Mathf.Sign(value.y));
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable candidate in FindObjectsByType<Selectable>(FindObjectsSortMode.None))
            {
                Vector3 offset = candidate.transform.position - selected.transform.position;
                float along = direction.x * offset.x + direction.y * offset.y;
                if (candidate.gameObject == selected || !candidate.isActiveAndEnabled || !candidate.interactable || along <= 0f)
                {
                    continue;
                }
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    best = candidate;
                    bestScore = score;
                }
            }
            if (best != null)
            {
                eventSystem.SetSelectedGameObject(best.gameObject);
            }
        }
    }
}
