/*
 * Instantiates the character select menu prefab under a named parent object and points the
 * PlayerInput's UI input module at the module inside the new menu. TrySetUpMenu returns true only
 * when that parent exists and has no children, so an already filled slot is never spawned into
 * twice; otherwise it returns false. Awake does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Rendering;
using UnityEngine.UIElements;

public class SpawnCharacterSelectMenu : MonoBehaviour
    {
        [SerializeField] private CharacterSelectController characterMenuPrefab;
        [SerializeField] private PlayerInput input;

        private const string menuName1 = "CharacterMenu1";
        private const string menuName2 = "CharacterMenu2";

        private void Awake()
        {
        }

        private bool TrySetUpMenu(string menuParentName)
        {
            Debug.Log("CHAR SELECT SPAWN ATTEMPT");
            GameObject characterSelectSpawner = GameObject.Find(menuParentName);
            if (characterSelectSpawner != null && characterSelectSpawner.transform.childCount == 0)
            {
                CharacterSelectController characterSelectController = Instantiate(characterMenuPrefab, characterSelectSpawner.transform);
                // The module is taken from the new instance, so input drives this menu copy rather
                // than another one.
                input.uiInputModule = characterSelectController.GetComponentInChildren<InputSystemUIInputModule>();

                return true;
            }
            else
            {
                return false;
            }
        }
    }
