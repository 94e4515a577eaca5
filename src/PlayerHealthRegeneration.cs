/*
 * Regenerates health continuously at the configured rate. Regeneration pauses for a set time after
 * each hurt event. Fractional gains build up in _regenerated, and only whole points are passed to
 * the player.
 */
using UnityEngine;
namespace MaskRush
{
	internal class PlayerHealthRegeneration : MonoBehaviour
	{
		private float _regenerated;

		[SerializeField]
		private float stopDuration;

		private bool IsStopped => stopDuration > 0f;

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
			if (IsStopped)
			{
				stopDuration -= Time.deltaTime;
				return;
			}
			_regenerated += Time.deltaTime * Globals.Instance.PlayerConfig.regenerateHealthRate;
			if (_regenerated >= 1f)
			{
				// For example, a rate of 3 per second at 60 fps adds 0.05 per frame. After about
				// 20 frames one point is given and the leftover fraction carries over.
				int wholePoints = (int)_regenerated;
				_regenerated -= wholePoints;
				Globals.Instance.Player.Regenerate(wholePoints);
			}
		}

		private void _OnPlayerHurt(PlayerHurtEvent playerHurtEvent)
		{
			_StopTemporarily(Globals.Instance.PlayerConfig.hurtStopRegenDuration);
		}

		private void _StopTemporarily(float seconds)
		{
			stopDuration = seconds;
		}
	}
}
