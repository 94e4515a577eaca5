/*
 * Lets a caller await the choice between starting with or without the tutorial. Each button
 * resolves the pending wait with true or false, and the source is cleared before completing, so
 * later clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MaskRush
{
	internal class SelectWindow : MonoBehaviour
	{
		[SerializeField]
		private Button buttonGoWithTutorial;

		[SerializeField]
		private Button buttonGoWithoutTutorial;

		private AwaitableCompletionSource<bool> _acsConfirmEnterGame;

		private void Awake()
		{
			buttonGoWithTutorial.onClick.AddListener(_OnButtonGoWithTutorial);
			buttonGoWithoutTutorial.onClick.AddListener(_OnButtonGoWithoutTutorial);
		}

		public async Awaitable<bool> WaitForStartAndCheckHasTutorial()
		{
			_acsConfirmEnterGame = new AwaitableCompletionSource<bool>();
			return await _acsConfirmEnterGame.Awaitable;
		}

		private void _OnButtonGoWithTutorial()
		{
			_Resolve(hasTutorial: true);
		}

		private void _OnButtonGoWithoutTutorial()
		{
			_Resolve(hasTutorial: false);
		}

		private void _Resolve(bool hasTutorial)
		{
			if (_acsConfirmEnterGame != null)
			{
				// The first click wins; if both buttons are pressed, only the first one's value is
				// returned.
				AwaitableCompletionSource<bool> acs = _acsConfirmEnterGame;
				_acsConfirmEnterGame = null;
				acs.SetResult(hasTutorial);
			}
		}
	}
}
