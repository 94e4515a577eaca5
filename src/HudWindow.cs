/*
 * Keeps the in-game HUD in step with the global player. The health bar and distance text are
 * re-read every frame. Mask indicators are refreshed only at start and whenever a camp-unlock
 * event arrives. The pause button spawns a pause window as a sibling under this object's parent.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace MaskRush
{
	internal class HudWindow : MonoBehaviour
	{
		[SerializeField]
		public Button buttonPause;

		[SerializeField]
		private GameObject pauseWindowPrefab;

		[SerializeField]
		private Image health;

		[SerializeField]
		private TMP_Text score;

		[SerializeField]
		private List<MaskIndicatorControl> maskIndicators = new List<MaskIndicatorControl>();

		private void Start()
		{
			buttonPause.onClick.AddListener(_OnButtonPauseClick);
			Globals.Instance.Events.AddListener<PlayerCampUnlockEvent>(_OnPlayerCampUnlock);
			_RefreshMasks();
		}

		private void Update()
		{
			_RefreshHealth();
			_RefreshScore();
		}

		private void OnDestroy()
		{
			Globals.Instance.Events.RemoveListener<PlayerCampUnlockEvent>(_OnPlayerCampUnlock);
		}

		private void _OnPlayerCampUnlock(PlayerCampUnlockEvent obj)
		{
			_RefreshMasks();
		}

		private void _OnButtonPauseClick()
		{
			Instantiate(pauseWindowPrefab, transform.parent);
		}

		private void _RefreshMasks()
		{
			IReadOnlyList<PlayerCamp> unlockedCamps = Globals.Instance.Player.UnlockedCamps;
			foreach (MaskIndicatorControl maskIndicator in maskIndicators)
			{
				// An indicator is visible only while its camp is in the player's unlocked list, so
				// icons for locked camps stay hidden but are kept in the list.
				maskIndicator.gameObject.SetActive(unlockedCamps.Contains(maskIndicator.Camp));
			}
		}

		private void _RefreshHealth()
		{
			int health = Globals.Instance.Player.Health;
			int maxHealth = Globals.Instance.PlayerConfig.maxHealth;
			// The cast to float prevents integer division; for example, 30 of 100 gives a fill of
			// 0.3 rather than 0.
			this.health.fillAmount = (float)health / maxHealth;
		}

		private void _RefreshScore()
		{
			float positionX = Globals.Instance.Player.PositionX;
			// The int cast truncates, so a position of 12.9 shows as "12m".
			score.text = $"{(int)positionX}m";
		}
	}
}
