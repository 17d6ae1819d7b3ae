/*
 * Delivers events of type TEventArgs to the Event subscribers, either at once or batched while a
 * transaction is open. _bufferingCount counts nested Transaction and AsyncTransaction calls. While
 * it is above zero, Invoke queues arguments in _buffer. When the outermost transaction's finally
 * block brings the count back to zero, the queued arguments are raised as one ListOfEventArgs,
 * even if the transaction threw.
 */
using System;
using System.Runtime;
using System.Threading.Tasks;

using SpinFire.Graphics.EventArguments;
using SpinFire.Common.EventArguments;
using System.Collections.Generic;


namespace SpinFire.Graphics.Collections.Generic
{
	public class EventBuffer<TEventArgs> where TEventArgs : EventArgs
	{
		#region "field and private member declarations"

		/// <summary>
		/// Depth of open transactions; zero means Invoke raises events immediately.
		/// </summary>
		private int _bufferingCount;
		private List<TEventArgs> _buffer;
		
		#endregion "field and private member declarations"

		public void Invoke(TEventArgs eventArgs)
		{
			// The local copy makes the null check and the call use the same delegate.
			var eventHandler = Event;
			// Arguments passed while nobody is subscribed are dropped, not buffered.
			if (eventHandler != null)
			{
				if (_bufferingCount == 0)
				{
					// invoke event directly
					eventHandler.Invoke(this,
							new ListOfEventArgs<TEventArgs>(new[] { eventArgs }));
				}
				else
				{
					// buffer the event arguments instead to prevent notifier feedback loops
					// the event handler will be invoked later when the transaction ends
					_buffer.Add(eventArgs);
				}
			}
		}


		#region "event forwarding"

		public event EventHandler<ListOfEventArgs<TEventArgs>> Event;

		#endregion "event forwarding"



		public void Transaction(Action action)
		{
			// Wraps the action in a Func returning a dummy bool so both overloads share one code
			// path.
			Transaction(() => { action(); return true; });
		}

		/// <summary>
		/// Example: an outer call raises the count to 1 and a nested call raises it to 2. The inner
		/// finally drops it to 1 and flushes nothing. The outer finally drops it to 0 and raises
		/// one event with every queued argument.
		/// </summary>
		public T Transaction<T>(Func<T> func)
		{
			// increment nesting level
			_bufferingCount++;

			try
			{
				return func();
			}
			finally
			{
				// decrement nesting level
				_bufferingCount--;

				var currentBufferingCount = _bufferingCount;
				if (currentBufferingCount == 0)
				{
					// execute buffered notifications
					var eventArgs = new ListOfEventArgs<TEventArgs>(_buffer);
					_buffer = new List<TEventArgs>();

					// A transaction that queued nothing raises no event.
					if (eventArgs.Items.Length > 0)
					{
						Event?.Invoke(this, eventArgs);
					}
				}
			}
		}

		public async Task AsyncTransaction(Func<Task> asyncAction)
		{
			await AsyncTransaction(async () => { await asyncAction(); return true; });
		}

		/// <summary>
		/// The count stays raised across the await, so Invoke calls from anywhere during that time
		/// are buffered too.
		/// </summary>
		public async Task<T> AsyncTransaction<T>(Func<Task<T>> asyncFunc)
		{
			// increment nesting level
			_bufferingCount++;

			try
			{
				return await asyncFunc();
			}
			finally
			{
				// decrement nesting level
				_bufferingCount--;

				var currentBuferingCount = _bufferingCount;
				if (currentBuferingCount == 0)
				{
					// execute buffered notifications
					var eventArgs = new ListOfEventArgs<TEventArgs>(_buffer);
					_buffer = new List<TEventArgs>();

					if (eventArgs.Items.Length > 0)
					{
						Event?.Invoke(this, eventArgs);
					}
				}
			}
		}

		public EventBuffer()
		{
			_buffer = new List<TEventArgs>();
		}
	}
}
