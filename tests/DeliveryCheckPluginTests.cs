using System;
using System.IO;
using System.Linq;
using System.Threading;
using LormeDor.Front.DeliveryCheck.Properties;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Xunit;

namespace LormeDor.Front.DeliveryCheck.Tests
{
    /// <summary>
    /// Runs the plug-in as the host does, on the stand-in's operations; the stand-in writes
    /// messages to the console, which is read back here.
    /// </summary>
    public class DeliveryCheckPluginTests
    {
        /// <summary>
        /// Text the tests expect the plug-in to post while a delivery order is still unconfirmed;
        /// it is matched verbatim against Output.
        /// </summary>
        private const string AlarmMessage = "Есть необработанные доставки. Просьба принять доставки.";
        private readonly StringWriter _console = new StringWriter();
        private readonly Operations _operations = new Operations();

        public DeliveryCheckPluginTests()
        {
            // Console.SetOut is process-wide, so every Console.WriteLine in the stub, including
            // log lines and messages, is collected in _console from here on.
            Console.SetOut(_console);
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = _operations;
        }

        private string Output => _console.ToString();

        /// <summary>
        /// hoursToDelivery moves ExpectedDeliverTime from now: 1 puts the delivery an hour ahead,
        /// and -1 makes it an hour overdue.
        /// </summary>
        private void AddOrder(DeliveryStatus status, int hoursToDelivery) =>
            _operations.DeliveryOrders.Add(new DeliveryOrder { DeliveryStatus = status, ExpectedDeliverTime = DateTime.Now.AddHours(hoursToDelivery) });

        [Fact]
        public void StartPostsNotificationAndRegistersCheck()
        {
            using (new DeliveryCheckPlugin())
            {
                Assert.Contains("DeliveryCheck Plugin has been started", Output);
                Assert.Single(_operations.ChequeTaskProcessors);
            }
        }

        [Fact]
        public void FirstTickPostsErrorWhileAnOrderIsUnconfirmed()
        {
            AddOrder(DeliveryStatus.Unconfirmed, 1);
            // The message is polled for up to 5000 ms rather than checked at once, because the
            // test expects it from the plug-in's first tick and not from the constructor.
            using (new DeliveryCheckPlugin())
                Assert.True(SpinWait.SpinUntil(() => Output.Contains(AlarmMessage), 5000));
        }

        [Fact]
        public void TickPostsNothingWithoutUnconfirmedOrders()
        {
            AddOrder(DeliveryStatus.New, 1);
            using (var plugin = new DeliveryCheckPlugin())
            {
                // The handler is called directly with a null argument instead of waiting for a
                // tick, so the assertion covers exactly one run.
                plugin.HandlerDeliveryOrder(null);
                Assert.DoesNotContain(AlarmMessage, Output);
            }
        }

        [Theory]
        [InlineData(7, true)]
        [InlineData(1, false)]
        public void MissingSoundFallsBackToAlert1WithWarning(int soundNumber, bool warned)
        {
            // The setting is written before the plug-in is built, so the constructor sees it; 7
            // expects the fallback warning naming #1, and 1 expects none. The finally block
            // restores 1 so later tests start from the default sound.
            Settings.Default["SoundNumber"] = soundNumber;
            try
            {
                using (new DeliveryCheckPlugin())
                    Assert.Equal(warned, Output.Contains("будет использован #1."));
            }
            finally
            {
                Settings.Default["SoundNumber"] = 1;
            }
        }

        [Theory]
        [InlineData(DeliveryStatus.New, 1)]
        [InlineData(DeliveryStatus.Closed, -1)]
        public void ZReportGoesOnWithoutActiveOverdueOrders(DeliveryStatus status, int hoursToDelivery)
        {
            AddOrder(status, hoursToDelivery);
            using (new DeliveryCheckPlugin())
            {
                // Single() also fails unless exactly one processor is registered. A New order due
                // in an hour is not overdue, and a Closed order an hour late is not active, so the
                // call must go through and log the closing line.
                _operations.ChequeTaskProcessors.Single().BeforeZReport(null, 0m, null, null);
                Assert.Contains("Cafe Session is Closed", Output);
            }
        }

        [Fact]
        public void DisposeTakesTheProcessorOff()
        {
            // Dispose has to release the registration, whose callback removes the processor from
            // the stub's list.
            new DeliveryCheckPlugin().Dispose();
            Assert.Empty(_operations.ChequeTaskProcessors);
        }
    }
}
