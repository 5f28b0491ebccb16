/*
 * Shows a one-off message: Start copies the static Message into the text, fades text and
 * background to zero over 2 seconds, then closes itself with TT_TOAST.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
namespace PrivaTix
{
	public class Toast : MonoBehaviour, ICanvasRaycastFilter
	{
		[SerializeField]
		Image mToastBg;

		[SerializeField]
		TextMeshProUGUI mMessageTxt;


		public static string Message = "";

		void Start()
		{
			mMessageTxt.text = Message;

			mMessageTxt.DOFade(0, 2).SetEase(Ease.InCubic);

			mToastBg.DOFade(0, 2).OnComplete(
				()=>{
					TTWindowController.CloseView(TTViewNameConst.TT_TOAST);
				}
			).SetEase(Ease.InCubic);
		}

		void OnDestroy(){
			mMessageTxt.DOKill ();
			mToastBg.DOKill ();
		}

		/// <summary>
		/// Never blocks clicks.
		/// </summary>
		public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
		{
			return false;
		}
	}
}
