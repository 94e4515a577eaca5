/*
 * Highlights one camp's mask icon. The selected marker is active only while the player's current
 * camp equals this icon's camp, which is checked at start and on every camp-change event.
 */
using UnityEngine;
namespace MaskRush
{
	internal class MaskIndicatorControl : MonoBehaviour
	{
		[SerializeField]
		private PlayerCamp camp;

		[SerializeField]
		private GameObject hintSelected;

		/// <summary>
		/// HudWindow reads this to decide whether the indicator is shown at all.
		/// </summary>
		public PlayerCamp Camp => camp;

		private void Start()
		{
			Globals.Instance.Events.AddListener<PlayerCampChangeEvent>(_OnPlayerCampChange);
			_RefreshSelected();
		}

		private void OnDestroy()
		{
			Globals.Instance.Events.RemoveListener<PlayerCampChangeEvent>(_OnPlayerCampChange);
		}

		private void _OnPlayerCampChange(PlayerCampChangeEvent evt)
		{
			_RefreshSelected();
		}

		private void _RefreshSelected()
		{
			hintSelected.SetActive(Globals.Instance.Player.Camp == camp);
		}
	}
}
