// Stands in for Unity: the Input System's InputActionAsset (a set of action maps) and InputActionReference.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            // Only names are compared, ignoring case; unlike Unity, an ID given in nameOrId
            // matches nothing in this stub.
            var map = m_ActionMaps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId));
            return map;
        }

        // "Map/Action" looks in that map; a bare name returns the first action of that name across the maps.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction action;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
                action = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else
                action = m_ActionMaps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'", nameof(actionNameOrId));
            return action;
        }

        public void Disable()
        {
            foreach (var map in m_ActionMaps)
                map.Disable();
        }

        // The fresh, disabled copy that a PlayerInput keeps for itself (Unity instantiates the asset).
        internal InputActionAsset Copy()
        {
            var copy = CreateInstance<InputActionAsset>();
            copy.name = name + "(Clone)";
            foreach (var map in m_ActionMaps)
            {
                var mapCopy = copy.AddActionMap(map.name);
                foreach (var action in map.actions)
                    mapCopy.AddAction(action.name, action.type);
            }
            return copy;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public void Set(InputAction action)
        {
            this.action = action;
            name = action != null ? action.ToString() : "";
        }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }
    }
}
