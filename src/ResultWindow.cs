/*
 * Shows the final distance and lets a caller await the confirm button. WaitForConfirm sets the
 * text and waits on a fresh completion source, which the click handler completes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace MaskRush
{
	internal class ResultWindow : MonoBehaviour
	{
		[SerializeField]
		private Button buttonConfirm;

		[SerializeField]
		private TMP_Text textScore;

		private AwaitableCompletionSource _acsConfirmResult;

		private void Awake()
		{
			buttonConfirm.onClick.AddListener(_OnButtonConfirmClick);
		}

		public async Awaitable WaitForConfirm(int score)
		{
			textScore.text = $"{score}m";
			_acsConfirmResult = new AwaitableCompletionSource();
			await _acsConfirmResult.Awaitable;
		}

		private void _OnButtonConfirmClick()
		{
			// Clicks with no pending wait do nothing. Clearing the field first means a second
			// click cannot complete the same source twice.
			if (_acsConfirmResult != null)
			{
				AwaitableCompletionSource acs = _acsConfirmResult;
				_acsConfirmResult = null;
				acs.SetResult();
			}
		}
	}
}
