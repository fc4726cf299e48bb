/*
 * Gives the plugin a WPF dispatcher to show windows on. The static constructor starts a dedicated
 * STA thread running a WPF Application and waits until it has started, so the first call to either
 * DispatcherCallback finds Application.Current set. Both overloads then run the callback
 * synchronously on that thread and return when it finishes.
 */
using System;
using System.Threading;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs
{
    public class UiDispatcher
    {
        static UiDispatcher()
        {
            Initialize();
        }

        public static void DispatcherCallback(Action Callback)
        {
            // Without an application dispatcher, the callback is skipped silently; the generic
            // overload returns default(T) in that case.
            if (System.Windows.Application.Current?.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(Callback);
        }

        public static T DispatcherCallback<T>(Func<T> Callback)
        {
            if (System.Windows.Application.Current?.Dispatcher == null)
                return default(T);

            return System.Windows.Application.Current.Dispatcher.Invoke(Callback);
        }

        private static void Initialize()
        {
            using (var uiThreadStartedSignal = new ManualResetEvent(false))
            {
                var uiThread = new Thread(() =>
                {
                    // OnExplicitShutdown keeps the application, and so its thread, running after
                    // the last window closes, so later dialogs can still be shown.
                    var app = new System.Windows.Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                    StartupEventHandler startupHandler = null;
                    startupHandler = (s, e) =>
                    {
                        // Startup is raised once Run is processing, so the waiting static
                        // constructor continues only when the dispatcher is live; the handler then
                        // detaches itself.
                        uiThreadStartedSignal.Set();
                        app.Startup -= startupHandler;
                    };
                    app.Startup += startupHandler;
                    app.Run();
                });
                // WPF windows need an STA thread.
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
                // Blocks the first user of the class until startup; the event is disposed only
                // after this wait returns, which is after Set has run.
                uiThreadStartedSignal.WaitOne();
            }
        }
    }
}
