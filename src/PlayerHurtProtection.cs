/*
 * Makes the player invincible for the configured time after each hurt event. A new hurt restarts
 * the full timer. Invincibility is switched off in the frame the countdown crosses zero.
 */
using UnityEngine;
namespace MaskRush
{
	internal class PlayerHurtProtection : MonoBehaviour
	{
		[SerializeField]
		private float protectDuration;

		private bool IsProtecting => protectDuration > 0f;

		private void Awake()
		{
			Globals.Instance.Events.AddListener<PlayerHurtEvent>(_OnPlayerHurt);
		}

		private void OnDestroy()
		{
			Globals.Instance.Events.RemoveListener<PlayerHurtEvent>(_OnPlayerHurt);
		}

		private void Update()
		{
			if (IsProtecting)
			{
				protectDuration -= Time.deltaTime;
				// Checked again after subtracting, so the switch-off happens only on the frame the
				// timer runs out.
				if (!IsProtecting)
				{
					Globals.Instance.Player.ToggleInvincible(enabled: false);
				}
			}
		}

		private void _OnPlayerHurt(PlayerHurtEvent obj)
		{
			protectDuration = Globals.Instance.PlayerConfig.hurtProtectDuration;
			Globals.Instance.Player.ToggleInvincible(enabled: true);
		}
	}
}
