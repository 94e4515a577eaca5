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
		/// Completes on the first start click after this call, or is cancelled by the token.
		/// </summary>
		public async Awaitable WaitForStart(CancellationToken cancellationToken)
		{
			AwaitableCompletionSource acs = _acsConfirmEnterGame = new AwaitableCompletionSource();
			using (cancellationToken.Register(() => acs.TrySetCanceled()))
			{
				await acs.Awaitable;
			}
		}

		private void _OnButtonStartClick()
		{
			// Cleared before completing, so clicks with no pending wait, a cancelled one, or
			// repeated clicks, do nothing.
			if (_acsConfirmEnterGame != null)
			{
				AwaitableCompletionSource acs = _acsConfirmEnterGame;
				_acsConfirmEnterGame = null;
				acs.TrySetResult();
			}
		}
	}
}
