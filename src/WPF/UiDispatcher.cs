/*
 * Starts a WPF Application on its own STA thread so that other threads can run UI code there. The
 * static constructor runs Initialize once, before first use, and blocks until Startup fires. Each
 * DispatcherCallback then runs its delegate synchronously through Application.Current's
 * dispatcher, or skips it when there is none.
 */
using System;
using System.Threading;
using System.Windows;

namespace LormeDor.Front.DeliveryCheck.WPF
{
    public class UiDispatcher
    {
        static UiDispatcher()
        {
            Initialize();
        }

        public static void DispatcherCallback(Action Callback)
        {
            if (Application.Current?.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(Callback);
        }

        public static T DispatcherCallback<T>(Func<T> Callback)
        {
            if (Application.Current?.Dispatcher == null)
            {
                // With no Application, callers get default(T), so for example ShowPop yields
                // null.
                return default(T);
            }

            return Application.Current.Dispatcher.Invoke(Callback);
        }

        private static void Initialize()
        {
            using (ManualResetEvent uiThreadStartedSignal = new ManualResetEvent(false))
            {
                Thread uiThread = new Thread(
                    () =>
                    {
                        // OnExplicitShutdown keeps the application alive after a dialog closes, so
                        // later calls still find a dispatcher.
                        Application app = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                        StartupEventHandler startupHandler = null;
                        startupHandler = (s, e) =>
                        {
                            // Startup fires once Run has begun, which lets the waiting constructor
                            // return; the handler then removes itself.
                            uiThreadStartedSignal.Set();
                            app.Startup -= startupHandler;
                        };
                        app.Startup += startupHandler;
                        app.Run();
                    });
                // WPF windows need a single-threaded apartment.
                uiThread.SetApartmentState(ApartmentState.STA);
                // As a background thread it lets the host process end, though the loop is never
                // shut down.
                uiThread.IsBackground = true;
                uiThread.Start();

                uiThreadStartedSignal.WaitOne();
            }
        }


    }
}
