/*
 * Runs delegates on the dispatcher of the current WPF Application. On first use of the class, it
 * starts an STA thread that creates and runs an Application with explicit shutdown. The static
 * constructor waits for that application's Startup event before returning. Both overloads run the
 * callback synchronously with Invoke. If there is no current application or dispatcher, they skip
 * the callback, and the generic one returns default.
 */
using System;
using System.Threading;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory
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
                return;

            Application.Current.Dispatcher.Invoke(Callback);
        }

        public static T DispatcherCallback<T>(Func<T> Callback)
        {
            if (Application.Current?.Dispatcher == null)
                return default(T);
            return Application.Current.Dispatcher.Invoke(Callback);
        }

        static void Initialize()
        {
            using (var uiThreadStartedSignal = new ManualResetEvent(false))
            {
                var uiThread = new Thread(() =>
                {
                    // With explicit shutdown, closing windows does not stop this application or
                    // its dispatcher.
                    Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };

                    StartupEventHandler startupHandler = null;
                    // The handler removes itself after signalling once.
                    startupHandler = (s, e) =>
                    {
                        uiThreadStartedSignal.Set();
                        application.Startup -= startupHandler;
                    };
                    application.Startup += startupHandler;

                    application.Run();
                });

                // WPF needs its UI thread in the single-threaded apartment, and that must be set
                // before Start.
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
                // Blocks the first user of the class until Startup has fired; the event is
                // disposed only after this wait returns.
                uiThreadStartedSignal.WaitOne();
            }
        }
    }
}
