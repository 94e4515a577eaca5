/*
 * When the player enters this trigger, this point becomes the position the player is returned to
 * after a fall.
 */
using UnityEngine;
namespace MaskRush
{
	public class PullBackPoint : MonoBehaviour
	{
		private void OnTriggerEnter2D(Collider2D collision)
		{
			if (collision.TryGetComponent<PlayerControllerMono>(out var playerController))
			{
				playerController.lastGroundPos = transform.position;
			}
		}
	}
}
