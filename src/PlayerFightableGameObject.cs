/*
 * Marks a zone the player can attack. Entering it makes it the player's fight target, so the next
 * jump press attacks instead of jumping. An attack plays a fly-away animation on the grandparent,
 * disables the other trigger and schedules removal.
 */
using UnityEngine;
namespace MaskRush
{
	public class PlayerFightableGameObject : MonoBehaviour
	{
		public GameObject otherTrigger;

		private PlayerControllerMono playerControllerMonoTemp;

		private void OnTriggerEnter2D(Collider2D collision)
		{
			if (collision.TryGetComponent<PlayerControllerMono>(out var playerController))
			{
				playerController.currentFightTarget = this;
			}
		}

		private void OnTriggerExit2D(Collider2D collision)
		{
			// Clears the target only if it is this zone, so leaving one of two overlapping zones
			// keeps the other.
			if (collision.TryGetComponent<PlayerControllerMono>(out var playerController) && playerController.currentFightTarget == this)
			{
				playerController.currentFightTarget = null;
			}
		}

		public void TriggerAttack(PlayerControllerMono playerControllerMono)
		{
			Debug.Log("Killlllllllllllllllllll");
			playerControllerMonoTemp = playerControllerMono;
			transform.parent.parent.GetComponent<Animator>().Play("FLy");
			otherTrigger.SetActive(false);
			// The controller given to TriggerAttack is kept, so DeleteMe can have it destroy this
			// object five seconds later.
			Invoke("DeleteMe", 5f);
		}

		public void DeleteMe()
		{
			playerControllerMonoTemp.OnOtherNeedToDestory(gameObject);
		}
	}
}
