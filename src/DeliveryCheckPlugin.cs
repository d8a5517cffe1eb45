/*
 * Runs a background reminder about unconfirmed delivery orders and registers the session-close
 * check. The constructor registers a Check processor, keeps its subscription, picks the alert
 * sound and starts a timer. Every SoundInterval seconds the timer calls HandlerDeliveryOrder,
 * which looks for an unconfirmed delivery order and, when one exists, logs it, posts an error
 * message and plays the sound. Dispose stops the timer and then disposes the subscriptions.
 */
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Security.Permissions;
using System.Threading;

namespace LormeDor.Front.DeliveryCheck
{
    [PluginLicenseModuleId(36068818)]
    public sealed class DeliveryCheckPlugin : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Holds the registrations that Dispose undoes.
        /// </summary>
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public Timer AlarmTimer;
        /// <summary>
        /// The setting holds seconds and the timer takes milliseconds, so a SoundInterval of 30
        /// gives 30000.
        /// </summary>
        public int TimerCallBackTimeOut = Properties.Settings.Default.SoundInterval * 1000;
        private SoundPlayer _player = new SoundPlayer();

        public DeliveryCheckPlugin()
        {
            PluginContext.Log.Info("Initializing Plugin");
            PluginContext.Operations.AddNotificationMessage("DeliveryCheck Plugin has been started", "Plugin.DeliveryCheck", null);
            Check check = new Check();
            _subscriptions.Add(PluginContext.Operations.RegisterChequeTaskProcessor(check));
            ChoiceSound();
            // The sound is chosen first: a due time of 0 makes the first check run right away on a
            // thread-pool thread.
            AlarmTimer = new Timer(HandlerDeliveryOrder, null, 0, TimerCallBackTimeOut);
        }

        /// <summary>
        /// Runs on a thread-pool thread; the catch keeps an exception from escaping the timer
        /// callback, where it would end the process.
        /// </summary>
        public void HandlerDeliveryOrder(object obj)
        {
            try
            {
                var unconfirmedOrder = PluginContext.Operations.GetDeliveryOrders(false).FirstOrDefault(x => x.DeliveryStatus == Resto.Front.Api.Data.Brd.DeliveryStatus.Unconfirmed);
                // FirstOrDefault has already filtered by status, so this test only checks that an
                // order was found.
                if (unconfirmedOrder?.DeliveryStatus == Resto.Front.Api.Data.Brd.DeliveryStatus.Unconfirmed)
                {
                    PluginContext.Log.Info("Есть необработанные доставки. Просьба принять доставки Unconfirmed");
                    PluginContext.Operations.AddErrorMessage("Есть необработанные доставки. Просьба принять доставки.", "Plugin.DeliveryCheck", null);
                    _player.Play();
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("HandlerDeliveryOrder", ex);
            }
        }

        private void ChoiceSound()
        {
            string baseDirectory = Environment.CurrentDirectory;
            // A SoundNumber of 3 gives alert3.wav under the plugin folder, relative to the process
            // working directory.
            string path = $@"Plugins\LormeDor.Front.DeliveryCheck\SoundForAlert\alert{Properties.Settings.Default.SoundNumber}.wav";
            if (!File.Exists(Path.Combine(baseDirectory, path)))
            {
                // The fallback file is used without checking that it exists.
                path = @"Plugins\LormeDor.Front.DeliveryCheck\SoundForAlert\alert1.wav";
                PluginContext.Operations.AddWarningMessage(string.Format("Звука #{0} нет, будет использован #1.", Properties.Settings.Default.SoundNumber), "Plugin.DeliveryCheck", null);
            }
            _player.SoundLocation = Path.Combine(baseDirectory, path);
        }
        public void Dispose()
        {
            AlarmTimer.Dispose();
            foreach (var disposable in _subscriptions)
            {
                // Each subscription gets its own try, so one failing Dispose does not stop the
                // rest.
                try
                {
                    PluginContext.Log.Info("Trying to dispose " + disposable.GetType());
                    disposable.Dispose();
                    PluginContext.Log.Info(disposable.GetType() + " disposed");
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error("Got error while disposing " + disposable.GetType(), ex);
                }
            }
        }
    }
}
