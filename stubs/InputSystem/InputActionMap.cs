// Stands in for Unity: the Input System's InputActionMap and the setup extensions that build maps in code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;
        public bool enabled => m_Actions.Any(a => a.enabled);

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Actions are matched by name alone, ignoring case, so an action ID that Unity would
            // accept finds nothing here.
            var action = m_Actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            return action;
        }

        public void Enable()
        {
            foreach (var action in m_Actions)
                action.Enable();
        }

        public void Disable()
        {
            foreach (var action in m_Actions)
                action.Disable();
        }
    }

    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            if (asset.FindActionMap(name) != null)
                throw new InvalidOperationException($"An action map called '{name}' already exists in '{asset.name}'");
            var map = new InputActionMap(name) { asset = asset };
            asset.m_ActionMaps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default)
        {
            if (map.FindAction(name) != null)
                throw new InvalidOperationException($"An action called '{name}' already exists in map '{map.name}'");
            var action = new InputAction(name, type) { actionMap = map };
            map.m_Actions.Add(action);
            return action;
        }
    }
}
