using UnityEngine;

/// <summary>
/// The hero's jump, on the player object or a child of it. The hero jumps from the ground and again in the air, up
/// to the hero's MaxJumpCombo jumps before landing.
/// </summary>
public class CharacterJump : MonoBehaviour
{
    [SerializeField] private float _jumpSpeed = 14f;

    private PlayerController _player;
    private int _jumpCount;

    private void Awake()
    {
        _player = GetComponentInParent<PlayerController>();
    }

    /// <summary>
    /// Landing gives the jumps back.
    /// </summary>
    private void Update()
    {
        if (_player.IsGround && _player.Rigid.velocity.y <= 0f)
        {
            _jumpCount = 0;
        }
    }

    public void StartJump()
    {
        var state = _player.State;
        if (!_player.IsLive || _player.IsLockDashAndJump || _player.IsUlti || state.IsDashing || state.IsTakeHit
            || state.IsKnowndown || state.IsStun || (state.IsAttacking && !state.CanSwitchAttack))
        {
            return;
        }

        if (_player.IsGround)
        {
            _jumpCount = 0;
        }
        if (_jumpCount >= SingletonBind<GameData>.Instance.CurrentPlayer.MaxJumpCombo)
        {
            return;
        }
        _jumpCount++;

        // A jump cuts the end of the attack that allowed it.
        if (state.IsAttacking)
        {
            _player.StopAttack();
        }
        _player.Rigid.velocity = new Vector2(_player.Rigid.velocity.x, _jumpSpeed);
        _player.Attack.SetAnimation(0, PlayerAnimationName.Jump, false);
        _player.StopRunSound();
        EventDispatcher.Dispatch(EventKey.OnCharacterJump);
    }
}
