using System.Threading;
using UnityEngine;
using UnityEngine.UI;
namespace MaskRush
{
	internal class TitleWindow : MonoBehaviour
	{
		[SerializeField]
		private Button buttonStart;

		private AwaitableCompletionSource _acsConfirmEnterGame;

		private void Awake()
		{
			buttonStart.onClick.AddListener(_OnButtonStartClick);
		}

		/// <summary>
		/// Completes on the first start click after this call.
		/// </summary>
		public async Awaitable WaitForStart(CancellationToken cancellationToken)
		{
			_acsConfirmEnterGame = new AwaitableCompletionSource();
			await _acsConfirmEnterGame.Awaitable;
		}

		private void _OnButtonStartClick()
		{
			// Cleared before completing, so clicks with no pending wait, or repeated clicks, do
			// nothing.
			if (_acsConfirmEnterGame != null)
			{
				AwaitableCompletionSource awaitableCompletionSource = _acsConfirmEnterGame;
				_acsConfirmEnterGame = null;
				awaitableCompletionSource.SetResult();
			}
		}
	}
}
