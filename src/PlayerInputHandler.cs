using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Reads Move, Attack and Block from the PlayerInput on this object for PlayerStateMachine, which
/// runs on GameTimer ticks: presses are stamped with the tick they arrive on and kept until used
/// or too old.
/// </summary>
public class PlayerInputHandler : MonoBehaviour
{
    [Header("Buffer")]
    [Tooltip("How many ticks a press of Attack or Block stays usable")]
    [SerializeField] private int bufferWindowTicks = 6;

    private PlayerInput playerInput;
    private InputAction moveAction;
    private InputAction attackAction;
    private InputAction blockAction;

    private List<BufferedInput> bufferedInputs = new List<BufferedInput>();
    private bool moveHeld = false;
    private int moveDownTick = -1;
    private bool inputDisabled = false;

    /// <summary>
    /// While true every read is empty; turning it on also drops whatever was buffered.
    /// </summary>
    public bool InputDisabled
    {
        get { return inputDisabled; }
        set
        {
            inputDisabled = value;
            if (inputDisabled)
            {
                bufferedInputs.Clear();
                moveDownTick = -1;
            }
        }
    }

    public float MoveInput => !inputDisabled && moveAction != null ? moveAction.ReadValue<Vector2>().x : 0f;
    /// <summary>
    /// True only during the first tick after Move left zero.
    /// </summary>
    public bool MoveDown => !inputDisabled && moveDownTick == CurrentTick;
    public bool AttackHeld => !inputDisabled && attackAction != null && attackAction.IsPressed();
    public bool BlockHeld => !inputDisabled && blockAction != null && blockAction.IsPressed();

    private static int CurrentTick => GameTimer.Instance != null ? GameTimer.Instance.CurrentTick : 0;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
    }

    private void OnEnable()
    {
        if (playerInput == null || playerInput.actions == null)
            return;

        // The same lookups menuController uses, so its pause menu turns off exactly these.
        moveAction = playerInput.actions.FindAction("Move");
        attackAction = playerInput.actions.FindAction("Attack");
        blockAction = playerInput.actions.FindAction("Block");

        if (moveAction != null)
        {
            moveAction.performed += OnMove;
            moveAction.canceled += OnMove;
        }
        if (attackAction != null)
            attackAction.performed += OnAttack;
        if (blockAction != null)
            blockAction.performed += OnBlock;
    }

    private void OnDisable()
    {
        if (moveAction != null)
        {
            moveAction.performed -= OnMove;
            moveAction.canceled -= OnMove;
        }
        if (attackAction != null)
            attackAction.performed -= OnAttack;
        if (blockAction != null)
            blockAction.performed -= OnBlock;
        moveHeld = false;
    }

    private void OnMove(InputAction.CallbackContext context)
    {
        bool held = !context.canceled && context.ReadValue<Vector2>().x != 0f;
        // Input arrives between ticks, so the next tick is the first one that can see the press.
        if (held && !moveHeld && !inputDisabled)
            moveDownTick = CurrentTick + 1;
        moveHeld = held;
    }

    private void OnAttack(InputAction.CallbackContext context)
    {
        BufferPress(InputActionType.Attack);
    }

    private void OnBlock(InputAction.CallbackContext context)
    {
        BufferPress(InputActionType.Block);
    }

    private void BufferPress(InputActionType actionType)
    {
        if (inputDisabled)
            return;

        DropExpired(CurrentTick);
        bufferedInputs.Add(new BufferedInput { ActionType = actionType, Tick = CurrentTick });
    }

    /// <summary>
    /// Uses up the oldest buffered press of this type if it is still inside the window, e.g. a
    /// press stamped on tick 100 with a window of 6 can be consumed up to tick 106, once.
    /// </summary>
    public bool ConsumeInput(InputActionType actionType)
    {
        if (inputDisabled)
            return false;

        DropExpired(CurrentTick);
        for (int i = 0; i < bufferedInputs.Count; i++)
        {
            if (bufferedInputs[i].ActionType == actionType)
            {
                bufferedInputs.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    private void DropExpired(int currentTick)
    {
        bufferedInputs.RemoveAll(b => currentTick - b.Tick > bufferWindowTicks);
    }
}
