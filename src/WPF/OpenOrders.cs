/*
 * Shows the OpenOrder window as a topmost modal dialog on the shared WPF UI thread and returns its
 * DialogResult, or null when there is no Application.
 */
using System.Windows;

namespace LormeDor.Front.DeliveryCheck.WPF
{
    class OpenOrders
    {
        public static bool? ShowPop()
        {
            return UiDispatcher.DispatcherCallback(delegate
            {
                OpenOrder openOrder = new OpenOrder();
                openOrder.AllowsTransparency = false;
                openOrder.Owner = null;
                openOrder.Topmost = true;
                openOrder.ShowDialog();
                return openOrder.DialogResult;
            });
        }
    }
}
