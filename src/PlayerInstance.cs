/*
 * Creates the player model from the global config in Awake and registers it globally, so other
 * components reach it through Globals. Each private helper only forwards to one method of that
 * model.
 */
using UnityEngine;
namespace MaskRush
{
	internal class PlayerInstance : MonoBehaviour
	{
		[SerializeField]
		internal Player player;

		private void Awake()
		{
			player = new Player(Globals.Instance.PlayerConfig);
			Globals.Instance.RegisterPlayer(player);
		}

		private void UnlockCamp(PlayerCamp camp)
		{
			player.UnlockCamp(camp);
		}

		private void SwitchCamp()
		{
			player.SwitchToNextCamp();
		}

		private void SwitchCamp(PlayerCamp camp)
		{
			player.TrySwitchCamp(camp);
		}

		private void DealContactDamage(int damage)
		{
			player.TryDealContactDamage(damage);
		}

		private void DealFallDamage(int damage)
		{
			player.TryDealFallDamage(damage);
		}
	}
}
