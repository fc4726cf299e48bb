/*
 * Reports the cafe session state to a WebSocket peer. Subscriptions to the platform's session
 * opening and closing notifications each call SendCafeSessionStatus, with true for opening and
 * false for closing. That method packs the open flag and whether this host is the main terminal
 * into a TerminalStatus. It wraps that as an RPC request named GetTerminalStatus and sends it
 * through the shared WebSocketClient instance. Both subscriptions live in one CompositeDisposable,
 * so Dispose ends them together.
 */
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.Plugins.Front.Dravaren.Observers
{
    internal class CafeSessionsObserver : IDisposable
    {
        private readonly CompositeDisposable _subscriptions;

        public CafeSessionsObserver()
        {
            _subscriptions = new CompositeDisposable
            {
                PluginContext.Notifications.CafeSessionClosing
                    .Subscribe(CafeSessionClosing),

                PluginContext.Notifications.CafeSessionOpening
                    .Subscribe(CafeSessionOpening),
            };
            PluginContext.Log.Info("CafeSessionsObserver started");
        }

        private void CafeSessionOpening((IReceiptPrinter printer, Resto.Front.Api.UI.IViewManager mgr) obj)
        {
            SendCafeSessionStatus(true);
        }

        private void CafeSessionClosing((IReceiptPrinter printer, Resto.Front.Api.UI.IViewManager mgr) obj)
        {
            SendCafeSessionStatus(false);
        }

        private void SendCafeSessionStatus(bool isOpen)
        {
            // IsMain is read from the host terminal settings on every send rather than once at
            // construction, so a settings change shows in the next report.
            var terminalStatus = new TerminalStatus()
            {
                IsCafeSessionOpen = isOpen,
                IsMain = PluginContext.Operations.GetHostTerminalSettings().IsMainTerminal,
            };

            var request = new RpcRequestConstructor<TerminalStatus>("GetTerminalStatus", terminalStatus);
            WebSocketClient.GetInstance().SendAndLog("GetTerminalStatus", request.ResultRequest);
        }

        public void Dispose()
        {
            PluginContext.Log.Info("CafeSessionsObserver Disposed");
            _subscriptions.Dispose();
        }
    }
}
