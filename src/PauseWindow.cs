/*
 * Pauses the game while the window exists. Start freezes time and shows the current distance.
 * Destroying the window, through either button, sets the time scale back to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace MaskRush
{
	internal class PauseWindow : MonoBehaviour
	{
		[SerializeField]
		private Button buttonResume;

		[SerializeField]
		private Button buttonAbort;

		[SerializeField]
		private TMP_Text score;

		private void Awake()
		{
			buttonResume.onClick.AddListener(_OnButtonResumeClick);
			buttonAbort.onClick.AddListener(_OnButtonAbortClick);
		}

		private void Start()
		{
			Time.timeScale = 0f;
			score.text = $"{(int)Globals.Instance.Player.PositionX}m";
		}

		private void OnDestroy()
		{
			Time.timeScale = 1f;
		}

		private void _OnButtonResumeClick()
		{
			Destroy(gameObject);
		}

		private void _OnButtonAbortClick()
		{
			// Destroy takes effect at the end of the frame, so the abort event is broadcast while
			// time is still frozen.
			Destroy(gameObject);
			Globals.Instance.Events.Broadcast<UIAbortGameEvent>(null);
		}
	}
}
