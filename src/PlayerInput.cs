/*
 * Merges on-screen touch buttons, keyboard keys and, when XboxControl is called, a gamepad into
 * one set of flags, which Update turns each frame into PlayerController calls for moving, jumping,
 * dashing and attacking. Pointer callbacks only raise one-shot Down/Up flags. Update consumes and
 * clears those flags, keeps held flags for left and right, and for attack tells a short tap from a
 * timed hold that starts charged attacks and fills the indicator bar. SetInputState must run
 * before the button fields are used, because it is what adds the EventTrigger components, and
 * Update relies on the controller fetched in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerInput : MonoBehaviour
{
	[HideInInspector] public EventTrigger BtnLeft;
	[HideInInspector] public EventTrigger BtnRight;
	[HideInInspector] public EventTrigger BtnJump;
	[HideInInspector] public EventTrigger BtnAttack;
	[HideInInspector] public EventTrigger BtnDash;
	[HideInInspector] public EventTrigger BtnUlti;
	[HideInInspector] public EventTrigger BtnSpecial;

	/// <summary>
	/// Extra seconds added to GameConfig.MaxTimeToSwitchSkill to get the full charge time; if that
	/// setting were 0.3, a hold counts as fully charged after 0.5 s.
	/// </summary>
	[SerializeField] float holdTime = 0.2f;

	/// <summary>
	/// Set together with _lastTimeAttackDown on every attack press; this one measures how long the
	/// current press has been held, and the other drives the 0.5 s combo reset.
	/// </summary>
	private float _lastTimeAttackButtonPress;
	private float _lastTimeAttackDown;
	/// <summary>
	/// True from an attack press until its release; it gates the hold-attack logic in Update and
	/// can also be written from outside through IsPress.
	/// </summary>
	public bool _isBtnAttackPress;
	private bool _isBtnMoveLeftPress;
	private bool _isBtnMoveRightPress;
	private bool _isResetCombo;
	/// <summary>
	/// Assigned in Start and used by Update and UpdateMove without a null check.
	/// </summary>
	private PlayerController _controller;
	private bool init;
	public bool IsPress { set { _isBtnAttackPress = value; } }
    /// <summary>
    /// Clears pending presses so a tap made before the component was disabled does not fire once it
    /// is enabled again.
    /// </summary>
    private void OnEnable()
    {
		ResetPlayerInput();
	}
    /// <summary>
    /// The first call builds the triggers, so until then the Btn fields are null. Disabling an
    /// EventTrigger stops its pointer callbacks, and the reset that follows drops any flags raised
    /// before the switch.
    /// </summary>
    public void SetInputState(bool enable)
    {
		
		if (!init)
        {
			InitButtons();
			init = true;
		}
		BtnLeft.enabled = enable;
		BtnRight.enabled = enable;
		BtnJump.enabled = enable;
		BtnAttack.enabled = enable;
		BtnDash.enabled = enable;
		BtnUlti.enabled = enable;
		BtnSpecial.enabled = enable;
		ResetPlayerInput();
	}
	private void Start()
	{
		_controller = GetComponent<PlayerController>();
	}
	
	/// <summary>
	/// Clears the movement and pending button flags and zeroes both attack timestamps; with a zero
	/// last-press time, the next Update sees more than 0.5 s elapsed once the game clock passes 0.5
	/// and requests a combo reset.
	/// </summary>
	public void ResetPlayerInput()
    {
		_isBtnMoveLeftPress = false;
		_isBtnMoveRightPress = false;
		_isButtonLeftDown = false;
		_isButtonLeftUp = false;
		_isButtonLeftPress = false;
		_isButtonRightDown = false;
		_isButtonRightUp = false;
		_isButtonAttackPress = false;
		_isButtonAttackDown = false;
		_isButtonAttackUp = false;
		_isButtonAttackPress = false;
		_isButtonJumpDown = false;
		_isButtonJumpUp = false;
		_isButtonJumpPress = false;
		_isButtonDashDown = false;
		_isButtonDashUp = false;
		_isButtonDashPress = false;
		_lastTimeAttackButtonPress = 0f;
		_lastTimeAttackDown = 0f;
	}

	/// <summary>
	/// One-shot flags: pointer callbacks set them, and Update acts on each once and clears it, so a
	/// tap landing between frames still reaches game logic on the next Update.
	/// </summary>
	private bool _isButtonLeftDown;
	private bool _isButtonLeftUp;
	private bool _isButtonLeftPress;
	
	private bool _isButtonRightDown;
	private bool _isButtonRightUp;
	private bool _isButtonRightPress;

	private bool _isButtonAttackDown;
	private bool _isButtonAttackUp;
	private bool _isButtonAttackPress;

	private bool _isButtonJumpDown;
	private bool _isButtonJumpUp;
	private bool _isButtonJumpPress;

	private bool _isButtonDashDown;
	private bool _isButtonDashUp;
	private bool _isButtonDashPress;

	private bool _isHoldAttack;

	/// <summary>
	/// Runs only once, behind the init flag in SetInputState, because every call adds a fresh
	/// EventTrigger to each button. Left, right and attack get down and up entries, while jump,
	/// dash, ultimate and special get only pointer down.
	/// </summary>
	private void InitButtons()
    {
		BtnLeft = PageManager.Instance.ControlPage.LeftButton.gameObject.AddComponent<EventTrigger>();
		BtnRight = PageManager.Instance.ControlPage.RightButton.gameObject.AddComponent<EventTrigger>();
		BtnJump = PageManager.Instance.ControlPage.JumpButton.gameObject.AddComponent<EventTrigger>();
		BtnAttack = PageManager.Instance.ControlPage.AttackButton.gameObject.AddComponent<EventTrigger>();
		BtnDash = PageManager.Instance.ControlPage.DashButton.gameObject.AddComponent<EventTrigger>();
		BtnUlti = PageManager.Instance.ControlPage.UltimateButton.gameObject.AddComponent<EventTrigger>();
		BtnSpecial = PageManager.Instance.ControlPage.SpecialButton.gameObject.AddComponent<EventTrigger>();

		var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown};
		down.callback.AddListener((data) => { OnButtonLeftDown(); });
		BtnLeft.triggers.Add(down);
		var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		up.callback.AddListener((data) => { OnButtonLeftUp(); });
		BtnLeft.triggers.Add(up);

		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonRightDown(); });
		BtnRight.triggers.Add(down);
		up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		up.callback.AddListener((data) => { OnButtonRightUp(); });
		BtnRight.triggers.Add(up);

		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonAttackDown(); });
		BtnAttack.triggers.Add(down);
		up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		up.callback.AddListener((data) => { OnButtonAttackUp(); });
		BtnAttack.triggers.Add(up);

		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonJumpDown();  });
		BtnJump.triggers.Add(down);

		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonDashDown(); });
		BtnDash.triggers.Add(down);

		// Ultimate and special call the controller straight from the event callback instead of
		// going through a flag that Update reads.
		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonSkillDown(); });
		BtnUlti.triggers.Add(down);

		down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener((data) => { OnButtonSpecialAttackDown(); });
		BtnSpecial.triggers.Add(down);

	}
	
	private void Update()
	{		
		// Movement runs before this frame's left and right events are read below, so a new press
		// or release reaches the controller on the following Update.
		UpdateMove();

		// Requests a combo reset on every frame once more than 0.5 s have passed since the last
		// attack press; a press at t = 3.0 has its combo reset from t = 3.51 on.
		if (Time.time - _lastTimeAttackDown > 0.5f)
		{
			_controller.IsResetCombo = true;
			_isResetCombo = true;
		}

		// Hold attacks only charge while the button is held, the player is grounded and no dash is
		// in progress.
		if (_isBtnAttackPress && _controller.IsGround && !_controller.State.IsDashing)
		{
			// Once the hold passes the switch time, the combo position chooses the charged attack:
			// CountAttack 0 starts the hold-release HX attack, and CountAttack 2 starts XXHX.
			// Either one requires its combo to be unlocked and CanSwitchAttack to be set.
			if (Time.time - _lastTimeAttackButtonPress > GameConfig.MaxTimeToSwitchSkill)
			{
				
				if (GameData.ComboData.CanUseXH && _controller.CountAttack == 0 && _controller.State.CanSwitchAttack)
				{
					SingletonMono<RecommendCombo>.Instance.ResearchCombo(AttackType.HoldRelease);
					_controller.IsLockDashAndJump = true;
					_controller.Attack.StartHXAttack();
					_controller.IndicatorBar.Active = true;
					_controller.IndicatorBar.Progress = 0;
				}   
				else if (GameData.ComboData.CanUseXXH && _controller.CountAttack == 2 && _controller.State.CanSwitchAttack)
				{
					SingletonMono<RecommendCombo>.Instance.ResearchCombo(AttackType.XXHXAttack);
					_controller.IsLockDashAndJump = true;
					_controller.IndicatorBar.Active = true;
					_controller.IndicatorBar.Progress = 0;
					_controller.Attack.StartXXHX();
				}
			}

			if (_controller.IndicatorBar.Active)
			{
				// The fill is elapsed hold time over the full charge time and is not clamped here;
				// with a switch time of 0.3 and holdTime of 0.2, a 0.4 s hold gives 0.8.
				_controller.IndicatorBar.Progress = (Time.time - _lastTimeAttackButtonPress) / (GameConfig.MaxTimeToSwitchSkill + holdTime);
			}
		}


		// Touch, Space or W all start a jump; the touch flag is cleared so a single tap gives only
		// one jump.
		if (_isButtonJumpDown || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W))
		{
			_isButtonJumpDown = false;
			_controller.CharacterJump.StartJump();
		}

		// The else-if lets a press win when down and up arrive in the same frame; the up flag
		// stays set and releases the key on the next Update.
		if (_isButtonLeftDown || Input.GetKeyDown(KeyCode.A))
		{
			_isButtonLeftDown = false;
			_isBtnMoveLeftPress = true;
		}
		else if (_isButtonLeftUp || Input.GetKeyUp(KeyCode.A))
		{
			_isButtonLeftUp = false;
			_isBtnMoveLeftPress = false;
		}

		if (_isButtonRightDown || Input.GetKeyDown(KeyCode.D))
		{
			_isButtonRightDown = false;
			_isBtnMoveRightPress = true;
		}
		else if (_isButtonRightUp || Input.GetKeyUp(KeyCode.D))
		{
			_isButtonRightUp = false;
			_isBtnMoveRightPress = false;
		}

		// A press starts the hold timers through SetAttackDownState, and a release is resolved by
		// OnButtonAttack into a tap or a hold.
		if (Input.GetKeyDown(KeyCode.B) || _isButtonAttackDown)
		{
			_isHoldAttack = false;
			_isBtnAttackPress = true;
			_isButtonAttackDown = false;
			SetAttackDownState();
		}
		else if (Input.GetKeyUp(KeyCode.B) || _isButtonAttackUp)
		{
			OnButtonAttack();
			_isButtonAttackUp = false;
			_isBtnAttackPress = false;
		}

		if (Input.GetKeyDown(KeyCode.V) || _isButtonDashDown)
		{
			_isButtonDashDown = false;
			_controller.PlayerDash();
		}

		// N and M are keyboard shortcuts for the ultimate and special buttons and call the same
		// handlers.
		if (Input.GetKeyDown(KeyCode.N))
		{
			OnButtonSkillDown();
		}

		if (Input.GetKeyDown(KeyCode.M))
		{
			OnButtonSpecialAttackDown();
		}
	}

	/// <summary>
	/// Does nothing while the player is taking a hit, so the State move flags keep their last
	/// values. Left wins when both directions are held, and the run sound stops when neither is
	/// held.
	/// </summary>
	private void UpdateMove()
    {
		if (!_controller.State.IsTakeHit)
        {
			if (_isBtnMoveLeftPress)
				_controller.MoveLeft();
			else if (_isBtnMoveRightPress)
				_controller.MoveRight();
			else _controller.StopRunSound();
			_controller.State.IsMoveLeft = _isBtnMoveLeftPress;
			_controller.State.IsMoveRight = _isBtnMoveRightPress;
		}
	}

	/// <summary>
	/// The pointer callbacks only record the event, so the attack logic always runs inside Update
	/// in a fixed order.
	/// </summary>
	private void OnButtonAttackDown()
	{
		_isButtonAttackDown = true;
		return;
	}

	/// <summary>
	/// Stamps both attack timers. In the middle of a combo with XXH unlocked, the hit is queued on
	/// press instead of on release. For the player with ID 2, a press during ultimate fires that
	/// player's ultimate attack right away.
	/// </summary>
	private void SetAttackDownState()
	{   
		_controller.CheckResetCombo();
		_lastTimeAttackDown = Time.time;
		_lastTimeAttackButtonPress = Time.time;
		if (_controller.CountAttack != 0 && GameData.ComboData.CanUseXXH)
		{
			NormalAttack();
		}

		_isBtnAttackPress = true;
		if (_controller.IsUlti && SingletonBind<GameData>.Instance.CurrentPlayer.ID == 2)
		{   
			_controller.Player3UltiAttack();
		}
	}

	private void OnButtonAttackUp()
    {  
		_isButtonAttackUp = true;
		return;
	}

	/// <summary>
	/// Resolves a release. Without XXH every release is a normal attack. Otherwise the hold length
	/// decides the result: a long hold ends a charged attack, and a short tap stops looping effects
	/// and skills. The indicator stays visible only for the player with ID 2 during ultimate.
	/// </summary>
	private void OnButtonAttack()
	{
		_controller.IsLockDashAndJump = false;
		if (!GameData.ComboData.CanUseXXH)
		{
			NormalAttack();
			return;
        }
		
		if (!_controller.IsUlti || SingletonBind<GameData>.Instance.CurrentPlayer.ID != 2)
		{   
			_controller.IndicatorBar.Active = false;
		}

		// This uses the same full charge time as the indicator; with a switch time of 0.3 and
		// holdTime of 0.2, a 0.6 s hold takes this branch and a 0.4 s hold takes the tap branch.
		if (Time.time - _lastTimeAttackButtonPress >= GameConfig.MaxTimeToSwitchSkill + holdTime)
		{

			if (_controller.CountAttack == 0)
			{
				_controller.Attack.HXEnd();
				_controller.IndicatorBar.Active = false;
				return;
			}

			// Releasing while the XXHX loop animation plays ends that combo and records XXHXAttack
			// as the first hit of a new one.
			if (GameData.ComboData.CanUseXXH && _controller.Attack.Ani.AnimationName == "X-X-H-X_Loop")
			{   
				_controller.ResetCombo();
				_controller.State.CanSwitchAttack = true;
				_controller.State.IsAttacking = false;
				_controller.Attacks.Add(AttackType.XXHXAttack);
				_controller.CountAttack = 1;
				_controller.IndicatorBar.Active = false;
				return;
			}
		}
		else
        {
			_controller.Attack.CheckRemoveEffectLoopPlayer2();
			if (_controller.IsSkillAttack)
            {
				_controller.StopSkill();
            }
			if (_controller.IsSkillXXHXAttack)
            {
				_controller.StopXXHXSkill();
            }
			// When CountAttack is 2, a short tap adds no action.
			if (_controller.CountAttack != 2)
			{
				NormalAttack();
			}
		}   
	}
	
	private void NormalAttack()
	{
		_controller.AddAction(); ;
	}

	private void OnButtonSkillDown()
	{   
		_controller.PlayerPressSkill();
	}

	private void OnButtonSpecialAttackDown()
	{   
		_controller.PlayerPressSpecail();
	}

	private void OnButtonJumpDown()
	{
		_isButtonJumpDown = true;
	}
	private void OnButtonDashDown()
	{
		_isButtonDashDown = true;
	}

	private void OnButtonLeftDown()
	{   
		_isButtonLeftDown = true;
	}
	private void OnButtonRightDown()
	{
		_isButtonRightDown = true;
	}
	private void OnButtonLeftUp()
	{
		_isButtonLeftUp = true;
	}
	private void OnButtonRightUp()
	{
		_isButtonRightUp = true;
	}

	/// <summary>
	/// Not called from this class. Each call replaces both held-move flags with the stick
	/// direction, so a centred stick releases movement. Fire1 goes through the same one-shot flags
	/// as the touch button, while Fire3 calls the skill handler directly.
	/// </summary>
	public void XboxControl()
	{
		var xAxis = Input.GetAxis("Horizontal");

		if (xAxis > 0)
		{
			_isBtnMoveRightPress = true;
			_isBtnMoveLeftPress = false;
		}
		else if (xAxis < 0)
		{
			_isBtnMoveLeftPress = true;
			_isBtnMoveRightPress = false;
		}
		else
		{
			_isBtnMoveLeftPress = false;
			_isBtnMoveRightPress = false;
		}

		if (Input.GetButtonDown("Jump"))
		{
			_isButtonJumpDown = true;
		}

		if (Input.GetButtonDown("Fire1"))
		{
			OnButtonAttackDown();
		}
		if (Input.GetButtonUp("Fire1"))
		{
			OnButtonAttackUp();
		}

		if (Input.GetButtonDown("Fire2"))
		{
			OnButtonDashDown();
		}

		if (Input.GetButtonDown("Fire3"))
		{
			OnButtonSkillDown();
		}
	}
}
