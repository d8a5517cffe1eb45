// A stand-in for the host's API Resto.Front.Api, which no registry serves: only what the plug-in
// uses. It does the host's part in memory: it holds the delivery orders, writes log lines and
// messages to the console and keeps the registered cheque task processors.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin
    {
    }

    /// <summary>
    /// What the host hands to its plug-ins.
    /// </summary>
    public static class PluginContext
    {
        public static ConsoleLog Log { get; set; }
        public static Operations Operations { get; set; }
    }

    public sealed class ConsoleLog
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);

        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + ": " + exception);
    }

    public sealed class Operations
    {
        public List<IDeliveryOrder> DeliveryOrders { get; } = new List<IDeliveryOrder>();
        public List<IChequeTaskProcessor> ChequeTaskProcessors { get; } = new List<IChequeTaskProcessor>();

        // The host holds one list of orders here, so the flag has nothing to choose from.
        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders(bool flag) => DeliveryOrders.ToArray();

        /// <summary>
        /// In this stub the timeout is ignored and the message is only written to the console,
        /// whereas the real host shows it to the cashier.
        /// </summary>
        public void AddNotificationMessage(string message, string source, TimeSpan? timeout) => Post("NOTIFICATION", message, source);

        public void AddWarningMessage(string message, string source, TimeSpan? timeout) => Post("WARNING", message, source);

        public void AddErrorMessage(string message, string source, TimeSpan? timeout) => Post("ERROR MESSAGE", message, source);

        public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor)
        {
            ChequeTaskProcessors.Add(processor);
            return new Registration(() => ChequeTaskProcessors.Remove(processor));
        }

        private static void Post(string kind, string message, string source) => Console.WriteLine($"{kind} [{source}] {message}");

        private sealed class Registration : IDisposable
        {
            private readonly Action _release;

            public Registration(Action release) => _release = release;

            public void Dispose() => _release();
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Only carries the module id: nothing here checks a licence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }

    public interface IDeliveryOrder
    {
        int Number { get; }
        string Phone { get; }
        DateTime CreateTime { get; }
        DateTime ExpectedDeliverTime { get; }
        DeliveryStatus DeliveryStatus { get; }
    }

    public sealed class DeliveryOrder : IDeliveryOrder
    {
        public int Number { get; set; }
        public string Phone { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ExpectedDeliverTime { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
    }
}

namespace Resto.Front.Api.Data.Device
{
    public interface ICashRegisterInfo
    {
    }
}

namespace Resto.Front.Api.Data.Device.Results
{
    public class PostResult
    {
    }

    public class BeforeDoCheckActionResult
    {
    }
}

namespace Resto.Front.Api.Data.Device.Tasks
{
    public class ChequeTask
    {
    }

    public class CashRegisterChequeExtensions
    {
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class CafeSessionException : Exception
    {
        public CafeSessionException(string message) : base(message)
        {
        }
    }
}

namespace Resto.Front.Api.Devices
{
    /// <summary>
    /// Called by the host around the cash register's operations.
    /// </summary>
    public interface IChequeTaskProcessor
    {
        bool IsPrimary { get; }
        void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager);
        void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager);
        BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager);
        void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager);
        void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager);
        void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);
        void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager);
        void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager);
        void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager);
        void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager);
        void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager);
        void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager);
    }
}
