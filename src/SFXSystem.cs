/*
 * Turns an Animator's state flags into one-shot sound effects. Update polls the Animator's
 * parameters every frame and assigns them to private properties. Each property setter plays its
 * clip through soundManager.playSfx only when the value goes from false to true, then stores the
 * value. Holding a state therefore plays its sound once, and only a false reading followed by a
 * new true plays it again. The attack sound depends on the dash state and move direction read
 * earlier in the same Update. hitBlocked is the one sound played on request rather than from the
 * Animator.
 */
using UnityEngine;

public class sfxSystem : MonoBehaviour
{
    private Animator anim;

    [SerializeField]private AudioClip dash;
    [SerializeField]private AudioClip attack;
    [SerializeField]private AudioClip dash_and_attack;
    [SerializeField]private AudioClip dash_and_attack_backwards;
    [SerializeField]private AudioClip block;
    [SerializeField]private AudioClip hit_blocked;
    [SerializeField]private AudioClip charging;
    [SerializeField]private AudioClip fully_charged;
    [SerializeField]private AudioClip push_block;
    [SerializeField]private AudioClip Hitstun;
    [SerializeField]private AudioClip SelfHitstun;
    
    private bool _IsDashing;
    private bool _IsAttacking;
    private bool _IsCharging;
    private bool _AttackFullyCharged;
    private bool _IsBlocking;
    private bool _IsPushBlocking;
    private bool _InHitstun;
    private bool _InSelfHitstun;

    /// <summary>
    /// These strings must match the Animator's parameter names exactly, since Update looks every
    /// value up by name.
    /// </summary>
    private const string ANIM_PARAM_DASHING = "IsDashing";
    private const string ANIM_PARAM_MOVE_DIRECTION = "MoveDirection";
    private const string ANIM_PARAM_ATTACKING = "IsAttacking";
    private const string ANIM_PARAM_CHARGING = "IsCharging";
    private const string ANIM_PARAM_FULLY_CHARGED = "AttackFullyCharged";
    private const string ANIM_PARAM_BLOCKING = "IsBlocking";
    private const string ANIM_PARAM_PUSH_BLOCKING = "IsPushBlocking";
    private const string ANIM_PARAM_HITSTUN = "InHitstun";
    private const string ANIM_PARAM_SELF_HITSTUN = "InSelfHitstun";

    private bool IsDashing
    {
        get => _IsDashing;
        set
        {
            // Only the rising edge plays: a true following a true is silent, and false is stored
            // without sound.
            if (value && _IsDashing != value){soundManager.playSfx(dash);}
            _IsDashing = value;
        }
    }

    private bool IsAttacking
    {
        set
        {
            if (value && _IsAttacking != value)
            {
                // IsDashing was already updated earlier in this Update, so an attack that starts
                // during a dash plays a dash variant: MoveDirection 1 picks the forward clip and
                // any other value, such as -1 or 0, the backwards clip.
                if (IsDashing)
                {
                    print(MoveDirection);
                    if (MoveDirection == 1)
                    {soundManager.playSfx(dash_and_attack);}
                    else
                    {soundManager.playSfx(dash_and_attack_backwards);}
                }
                else{soundManager.playSfx(attack);}
            }
            _IsAttacking = value;
        }
    }

    private bool IsCharging
    {
        set
        {
            if (value && _IsCharging != value){soundManager.playSfx(charging);}
            _IsCharging = value;
        }
    }

    private bool AttackFullyCharged
    {
        set
        {
            if (value && _AttackFullyCharged != value){soundManager.playSfx(fully_charged);}
            _AttackFullyCharged = value;
        }
    }

    private bool IsBlocking
    {
        set
        {
            if (value && _IsBlocking != value){soundManager.playSfx(block);}
            _IsBlocking = value;
        }
    }
    
    private bool IsPushBlocking
    {
        set
        {
            if (value && _IsPushBlocking != value){soundManager.playSfx(push_block);}
            _IsPushBlocking = value;
        }
    }

    private bool InHitstun
    {
        set
        {
            if (value && _InHitstun != value){soundManager.playSfx(Hitstun);}
            _InHitstun = value;
        }
    }
    
    private bool InSelfHitstun
    {
        set
        {
            if (value && _InSelfHitstun != value){soundManager.playSfx(SelfHitstun);}
            _InSelfHitstun = value;
        }
    }

    /// <summary>
    /// Starts at 1, so the forward clip is chosen until the first Update reads the Animator's
    /// value.
    /// </summary>
    private int MoveDirection = 1;
    
    public void hitBlocked() {     
        soundManager.playSfx(hit_blocked);
    }
    
    /// <summary>
    /// Needs an Animator on the same GameObject, because Update reads it every frame.
    /// </summary>
    private void OnEnable() {this.TryGetComponent<Animator>(out anim);}
    
    private void Update()
    {
        // MoveDirection and IsDashing are read before IsAttacking because its setter uses both to
        // choose the attack clip on the same frame.
        MoveDirection = anim.GetInteger(ANIM_PARAM_MOVE_DIRECTION);
        IsDashing = anim.GetBool(ANIM_PARAM_DASHING);
        IsAttacking = anim.GetBool(ANIM_PARAM_ATTACKING);
        IsCharging = anim.GetBool(ANIM_PARAM_CHARGING);
        AttackFullyCharged = anim.GetBool(ANIM_PARAM_FULLY_CHARGED);
        IsBlocking = anim.GetBool(ANIM_PARAM_BLOCKING);
        IsPushBlocking = anim.GetBool(ANIM_PARAM_PUSH_BLOCKING);
        InHitstun = anim.GetBool(ANIM_PARAM_HITSTUN);
        InSelfHitstun = anim.GetBool(ANIM_PARAM_SELF_HITSTUN);
    }
}
