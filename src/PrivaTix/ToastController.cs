/*
 * Sets the toast text, then shows the toast view on the popup layer.
 */
namespace PrivaTix
{
    public class ToastController
    {
        public static void ShowToast(string message)
        {
            Toast.Message = message;
            TTWindowController.ShowPopupView(TTViewNameConst.TT_TOAST);
        }
    }
}
