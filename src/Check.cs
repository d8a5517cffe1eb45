/*
 * Checks, before a Z report closes the cafe session, whether any delivery orders are overdue. Only
 * BeforeZReport does work. It fetches the delivery orders and picks each one that is still in an
 * open status and whose expected delivery time has passed. For each such order it logs the order
 * and shows the OpenOrders popup, and a true dialog result throws CafeSessionException out of the
 * hook. The other hooks have empty bodies, and BeforeDoCheckAction returns null. The plugin builds
 * one instance and registers it as a cheque task processor.
 */
using System;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace LormeDor.Front.DeliveryCheck
{
    /// <summary>
    /// Holds no state; all of its data comes from PluginContext on each call.
    /// </summary>
    internal class Check : IChequeTaskProcessor
    {
        public bool IsPrimary => true;

        public Check()
        {
            PluginContext.Log.Info("Initializing check...");
        }

        public void BeforeZReport(
          ICashRegisterInfo device,
          Decimal cashRest,
          IUser authUser,
          IViewManager viewManager)
        {
            PluginContext.Log.Info("Cafe Session is Closing");
            // Every returned order is checked on its own.
            var deliveryOrders = PluginContext.Operations.GetDeliveryOrders(false);
            foreach (var deliveryOrder in deliveryOrders)
            {
                // These five statuses are the ones treated as unfinished; an order in any other
                // status is skipped without logging.
                if (
                    deliveryOrder.DeliveryStatus == DeliveryStatus.New ||
                    deliveryOrder.DeliveryStatus == DeliveryStatus.Unconfirmed ||
                    deliveryOrder.DeliveryStatus == DeliveryStatus.OnWay ||
                    deliveryOrder.DeliveryStatus == DeliveryStatus.Waiting ||
                    deliveryOrder.DeliveryStatus == DeliveryStatus.Delivered
                   )
                {
                    // Logs the total number of fetched orders, not the number of matching ones,
                    // and logs it again for every matching order.
                    PluginContext.Log.Info(string.Format("{0}", deliveryOrders.Count));
                    PluginContext.Log.Info(string.Format("{0}<{1}", deliveryOrder.ExpectedDeliverTime, System.DateTime.Now));
                    // Overdue means the expected time is strictly earlier than the local clock: an
                    // order due at 18:00 is caught at 18:00:01 but not at 17:59.
                    if (deliveryOrder.ExpectedDeliverTime < System.DateTime.Now )
                    {
                        PluginContext.Log.Info(string.Format("CreateTime: {0} , DeliveryStatus: {1}, ExpectedDeliverTime: {2} , Number: {3} ,Phone: {4}",
                        deliveryOrder.CreateTime, deliveryOrder.DeliveryStatus, deliveryOrder.ExpectedDeliverTime, deliveryOrder.Number, 
                        deliveryOrder.Phone));
                        // ShowPop returns bool?, and only true throws. A false or null result (no
                        // WPF Application, or the window closed without a result) lets the loop go
                        // on, so each further overdue order shows the popup again.
                        if(WPF.OpenOrders.ShowPop() == true) throw new CafeSessionException("Закрытие смены невозможно");
                    }
                }
            }
            PluginContext.Log.Info("Cafe Session is Closed");
        }

        public void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager)
        {
        }

        public void AfterPayIn(ICashRegisterInfo device, Decimal sum, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterPayOut(ICashRegisterInfo device, Decimal sum, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
        }
        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {
        }

        public BeforeDoCheckActionResult BeforeDoCheckAction(
          ChequeTask chequeTask,
          ICashRegisterInfo device,
          CashRegisterChequeExtensions chequeExtensions,
          IViewManager viewManager)
        {
            return null;
        }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
        }

        public void BeforePayIn(
          ICashRegisterInfo device,
          Decimal sumToPayIn,
          bool isCloseSession,
          IUser cashier,
          IViewManager viewManager)
        {
        }

        /// <summary>
        /// sumToPayOut is passed by ref but is left unchanged.
        /// </summary>
        public void BeforePayOut(
          ICashRegisterInfo device,
          Decimal availableSum,
          ref Decimal sumToPayOut,
          bool isCloseSession,
          IUser cashier,
          IViewManager viewManager)
        {
        }

        public void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
        }

        public void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
        }
    }
}
