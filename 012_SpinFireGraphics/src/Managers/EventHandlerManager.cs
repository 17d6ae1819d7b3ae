/*
 * Routes native graphics events into a dataflow queue. Initialize keeps the supplied ActionBlock,
 * builds the import, error, information and warning handlers, and subscribes each to the HPS event
 * dispatcher for its own EventType. AddEventToStorage posts models into that block. DeInitialize
 * unsubscribes and disposes the handlers, then completes the block and waits for its queue to
 * drain. Initialize must run first, since all state lives in static fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;
using SpinFire.Graphics.EventHandlers;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;

namespace SpinFire.Graphics.Managers
{
    internal static class EventHandlerManager
    {
        #region Public Methods

        public static void Initialize(ActionBlock<EventHandlerModel> actionBlock, bool allowDialogs)
        {
            _actionBlock = actionBlock;

            // The explicit cast to HPS.EventHandler below throws InvalidCastException for any
            // listed handler that does not derive from it.
            _eventHandlers = new List<IEventHandler>
            {
                new ImportEventHandler(allowDialogs),
                new ErrorEventHandler(),
                new InformationEventHandler(),
                new WarningEventHandler()
            };

            foreach (var eventHandler in _eventHandlers)
            {
                HPS.Database.GetEventDispatcher()
                    .Subscribe((HPS.EventHandler)eventHandler, eventHandler.EventType);
            }

            _deferredEventsToAdd = new List<EventHandlerModel>();
        }

        public static void DeInitialize()
        {
            // Makes repeat calls, and calls made before Initialize, return without doing anything.
            if (IsDisposed || _eventHandlers == null) return;

            IsDisposed = true;

            foreach (var eventHandler in _eventHandlers)
            {
                var hpsEventHandler = eventHandler as HPS.EventHandler;

                if (hpsEventHandler == null) continue;

                HPS.Database.GetEventDispatcher()
                    .UnSubscribe(hpsEventHandler, eventHandler.EventType);

                hpsEventHandler.Dispose();
            }

            // Complete stops the block accepting posts, and waiting on Completion then blocks
            // until queued events are processed. A faulted block's AggregateException is swallowed
            // so the lists are still cleared.
            _actionBlock.Complete();

            try
            {
                _actionBlock.Completion.Wait();
            }
            catch (AggregateException)
            {
            }

            _eventHandlers.Clear();
            _eventHandlers = null;
            _deferredEventsToAdd.Clear();
            _deferredEventsToAdd = null;
        }

        public static void AddEventToStorage(EventHandlerModel eventHandlerModel)
        {
            // Post returns false once the block is completed, and that result is ignored, so
            // events sent after DeInitialize are dropped.
            _actionBlock.Post(eventHandlerModel);
        }

        #endregion

        #region Private Properties

        private static bool IsDisposed
        {
            get => _isDisposed;
            set => _isDisposed = value;
        }

        private static List<EventHandlerModel> DeferredEventsToAdd
        {
            get => _deferredEventsToAdd;
            set => _deferredEventsToAdd = value;
        }

        public static List<IEventHandler> EventHandlers
        {
            get => _eventHandlers;
            private set => _eventHandlers = value;
        }

        #endregion

        #region Member Variables

        private static ActionBlock<EventHandlerModel> _actionBlock;
        private static bool _isDisposed;
        private static List<EventHandlerModel> _deferredEventsToAdd;
        private static List<IEventHandler> _eventHandlers;

        #endregion
    }
}
