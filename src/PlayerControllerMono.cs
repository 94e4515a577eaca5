/*
 * Drives the runner. FixedUpdate forces a constant horizontal speed and deals fall damage below
 * the level. Each jump press attacks the current fight target, jumps from the ground or spends the
 * one double jump. A press that did nothing is buffered and retried in Update. LateUpdate makes
 * the camera follow. Input actions and events are hooked in Awake and unhooked in OnDestroy, and
 * any collision restores the double jump.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace MaskRush
{
	public class PlayerControllerMono : MonoBehaviour
	{
		[SerializeField]
		private bool _inAir;

		[SerializeField]
		private bool _doubleJump = true;

		public float jumpPreInputField = 0.2f;

		public float inAirAvailableInputField = 0.2f;

		/// <summary>
		/// Counts down after a ground jump, and a double jump needs it below zero. It starts at -1,
		/// so a player who is airborne without having jumped may double jump at once.
		/// </summary>
		private float _inAirAvailableInputField = -1f;

		/// <summary>
		/// Set when the player drops below y = -3, so fall damage is dealt once per fall.
		/// OnFell_Next clears it.
		/// </summary>
		private bool _isFelling;

		/// <summary>
		/// The place the player is returned to after a fall. It starts at the spawn position, and
		/// PullBackPoint triggers move it.
		/// </summary>
		public Vector3 lastGroundPos;

		[Header("*")]
		public PlayerFightableGameObject currentFightTarget;

		[Header("Ref")]
		public Camera cameraForPlayer;

		public Rigidbody2D rigidbodyPlayer;

		public Animator thisAnimator;

		[Header("Ref2")]
		public SpriteRenderer rendererSpace;

		[SerializeField]
		internal PlayerInstance playerInstance;

		[Header("Configs")]
		public float runningSpeed;

		public float jumpVelocity;

		public float Damping;

		[SerializeField]
		private float _jumpPreInputField;

		[SerializeField]
		public InputActionReference jumpButton;

		private void Start()
		{
			if (cameraForPlayer == null)
			{
				cameraForPlayer = Camera.main;
			}
			cameraForPlayer.transform.position = transform.position;
			if (rigidbodyPlayer == null)
			{
				rigidbodyPlayer = GetComponent<Rigidbody2D>();
			}
			if (playerInstance == null)
			{
				playerInstance = GetComponent<PlayerInstance>();
			}
			if (thisAnimator == null)
			{
				thisAnimator = GetComponent<Animator>();
			}
		}

		private void Awake()
		{
			Globals.Instance.Events.AddListener<LevelForcePlayerJumpEvent>(OnLevelForcePlayerJump);
			Globals.Instance.Events.AddListener<PlayerHurtEvent>(OnHurt);
			Globals.Instance.Events.AddListener<PlayerFellEvent>(OnFell);
			Globals.Instance.Input.ActionJump.performed += OnJump;
			Globals.Instance.Input.ActionSwitchToA.performed += OnSwitchToA;
			Globals.Instance.Input.ActionSwitchToB.performed += OnSwitchToB;
			Globals.Instance.Input.ActionSwitchToC.performed += OnSwitchToC;
			Globals.Instance.Input.ActionSwitchToNext.performed += OnSwitchToNext;
			Globals.Instance.Input.ActionSwitchToPrev.performed += OnSwitchToPrev;
			lastGroundPos = transform.position;
		}

		private void OnDestroy()
		{
			Globals.Instance.Input.ActionJump.performed -= OnJump;
			Globals.Instance.Input.ActionSwitchToA.performed -= OnSwitchToA;
			Globals.Instance.Input.ActionSwitchToB.performed -= OnSwitchToB;
			Globals.Instance.Input.ActionSwitchToC.performed -= OnSwitchToC;
			Globals.Instance.Input.ActionSwitchToNext.performed -= OnSwitchToNext;
			Globals.Instance.Input.ActionSwitchToPrev.performed -= OnSwitchToPrev;
			Globals.Instance.Events.RemoveListener<LevelForcePlayerJumpEvent>(OnLevelForcePlayerJump);
			Globals.Instance.Events.RemoveListener<PlayerHurtEvent>(OnHurt);
			Globals.Instance.Events.RemoveListener<PlayerFellEvent>(OnFell);
		}

		private void Update()
		{
			// Pushes the transform position into the player model every frame.
			playerInstance.player.SyncPosition(transform.position);
			// A press that could not act leaves this positive. Until it counts past zero, the press
			// is retried every frame, unless JumpAction or an attack resets it to 0.
			if (_jumpPreInputField > 0f)
			{
				_jumpPreInputField -= Time.deltaTime;
			}
			if (_jumpPreInputField > 0f)
			{
				if (currentFightTarget != null)
				{
					currentFightTarget.TriggerAttack(this);
					_jumpPreInputField = 0f;
					return;
				}
				// A buffered retry takes the same branches as OnJump, but with force rates 1 and
				// 1.05 instead of 1 and 0.9.
				if (!_inAir)
				{
					_inAirAvailableInputField = inAirAvailableInputField;
					JumpAction(1f);
				}
				else if (_doubleJump && _inAirAvailableInputField < 0f)
				{
					_doubleJump = false;
					JumpAction(1.05f);
				}
			}
			if (_inAirAvailableInputField > 0f)
			{
				_inAirAvailableInputField -= Time.deltaTime;
			}
		}

		public void OnOtherNeedToDestory(GameObject other)
		{
			Destroy(other);
		}

		public void OnSwitchToA(InputAction.CallbackContext callbackContext)
		{
			playerInstance.player.TrySwitchCamp(PlayerCamp.CampA);
			// TrySwitchCamp may leave the camp unchanged, so the animator gets the camp actually
			// in effect, not the one requested.
			thisAnimator.SetInteger("camp", (int)playerInstance.player.Camp);
		}

		public void OnSwitchToB(InputAction.CallbackContext callbackContext)
		{
			playerInstance.player.TrySwitchCamp(PlayerCamp.CampB);
			thisAnimator.SetInteger("camp", (int)playerInstance.player.Camp);
		}

		public void OnSwitchToC(InputAction.CallbackContext callbackContext)
		{
			playerInstance.player.TrySwitchCamp(PlayerCamp.CampC);
			thisAnimator.SetInteger("camp", (int)playerInstance.player.Camp);
		}

		public void OnSwitchToNext(InputAction.CallbackContext callbackContext)
		{
			thisAnimator.SetInteger("camp", (int)playerInstance.player.SwitchToNextCamp());
		}

		public void OnSwitchToPrev(InputAction.CallbackContext callbackContext)
		{
			thisAnimator.SetInteger("camp", (int)playerInstance.player.SwitchToPrevCamp());
		}

		internal void OnFell(PlayerFellEvent playerFellEvent)
		{
			thisAnimator.SetTrigger("Drop");
		}

		private void OnHurt(PlayerHurtEvent playerHurtEvent)
		{
			Debug.LogWarning("Hurt！！");
		}

		private void OnLevelForcePlayerJump(LevelForcePlayerJumpEvent obj)
		{
			JumpAction(1.8f);
		}

		/// <summary>
		/// Ends a fall by moving the body back to lastGroundPos and snapping the camera there. It
		/// also allows fall damage again.
		/// </summary>
		public void OnFell_Next()
		{
			_isFelling = false;
			rigidbodyPlayer.transform.position = lastGroundPos;
			cameraForPlayer.transform.position = transform.position;
		}

		public void OnJump(InputAction.CallbackContext callbackContext)
		{
			// The buffer is armed first, and every branch that acts zeroes it through the attack
			// or JumpAction. Only a press that did nothing stays buffered for Update to retry.
			_jumpPreInputField = jumpPreInputField;
			if (currentFightTarget != null)
			{
				currentFightTarget.TriggerAttack(this);
				_jumpPreInputField = 0f;
			}
			else if (!_inAir)
			{
				_inAirAvailableInputField = inAirAvailableInputField;
				JumpAction();
			}
			else if (_doubleJump && _inAirAvailableInputField < 0f)
			{
				_doubleJump = false;
				JumpAction(0.9f);
			}
		}

		public void JumpAction(float extraForceRate = 1f)
		{
			// Zeroing vertical speed first gives each jump the same height, so a double jump while
			// falling is not weakened by the downward speed.
			rigidbodyPlayer.linearVelocityY = 0f;
			rigidbodyPlayer.AddForceY(jumpVelocity * extraForceRate);
			_jumpPreInputField = 0f;
			_inAir = true;
			thisAnimator.SetBool("isAir", _inAir);
			thisAnimator.SetTrigger("JumpS");
		}

		private void LateUpdate()
		{
			// Subtracting the left and down vectors puts the camera 4 units right of the player, 1
			// unit up and 10 units back; for example, a player at (20, 2, 0) targets (24, 3, -10).
			Vector3 position = transform.position + Vector3.back * 10f - Vector3.left * 4f - Vector3.down * 1f;
			// Only the height is smoothed. x and z follow exactly, while y closes a Damping ×
			// deltaTime fraction of the gap each frame; for example, Damping 5 at 60 fps closes
			// about 8%.
			position = new Vector3(position.x, Mathf.Lerp(cameraForPlayer.transform.position.y, position.y, Time.deltaTime * Damping), position.z);
			cameraForPlayer.transform.position = position;
		}

		private void FixedUpdate()
		{
			// Horizontal speed is reset every physics step, so speed from collisions or forces
			// does not last beyond one step.
			rigidbodyPlayer.linearVelocityX = runningSpeed;
			if (transform.position.y < -3f && !_isFelling)
			{
				playerInstance.player.TryDealFallDamage(40);
				_isFelling = true;
			}
			if (currentFightTarget != null)
			{
				rendererSpace.gameObject.SetActive(true);
			}
			else
			{
				rendererSpace.gameObject.SetActive(false);
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			// Any collision counts as landing, including one with a wall, and restores the double
			// jump.
			_inAir = false;
			_doubleJump = true;
			thisAnimator.SetBool("isAir", _inAir);
		}
	}
}
