/*
 * Routes integer-coded messages to subscribers through a static table of multicast delegates.
 * subscribeToMessage wraps a callback, adds it to the entry for its code and returns the delegate
 * as a handle, which unsubscribeFromMessage needs back. Senders look up the code and run its
 * handlers either directly or through BeginInvoke; unknown codes and null entries are logged as
 * warnings and dropped. Queries are messages sent under MessageCode.QUERY, and
 * sendQueryInMainThread moves them onto the dispatcher of the window stored in ParameterBus as
 * "MainWindow".
 */
using System.Collections.Generic;

namespace telrara.Buses
{
	using System;

	using telrara.Executors;
	using telrara.Info;
	using System.Windows;

	public static class MessageBus
	{
		#region Fields

		public delegate void MessageHandleDelegate(object args);
		private static Dictionary<int, MessageHandleDelegate> _messageHandlers = new Dictionary<int, MessageHandleDelegate>();

		#endregion

		#region Methods

		/// <summary>
		/// Handlers run on the caller's thread in subscription order; an exception from one stops
		/// the rest and reaches the sender.
		/// </summary>
		public static void sendMessage(int messageCode, object message)
		{
			if (!_messageHandlers.ContainsKey(messageCode))
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: unknown messageCode");
				return;
			}
			var handler = _messageHandlers[messageCode];
			if (handler == null)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: handler for messageCode " + messageCode + " is null");
				return;
			}
			handler(message);
		}

		public static void sendMessageAsync(int messageCode, object message)
		{
			if (!_messageHandlers.ContainsKey(messageCode))
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: unknown messageCode");
				return;
			}
			var handler = _messageHandlers[messageCode];
			if (handler == null)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: handler for messageCode " + messageCode + " is null");
				return;
			}
			// Returns without waiting for the handlers, and passes no completion callback.
			handler.BeginInvoke(message, null, null);
		}

		public static void sendQuery(IQuery query)
		{
			sendMessage((int)MessageCode.QUERY, query);
		}

		/// <summary>
		/// Without a stored main window the query is dropped and nothing is logged. Off the UI
		/// thread the method posts itself to the dispatcher, so it returns before the query runs.
		/// </summary>
		public static void sendQueryInMainThread(IQuery query)
		{
			var window = ParameterBus.getParameter<Window>("MainWindow", null);
			if (window == null)
				return;

			if (!window.Dispatcher.CheckAccess())
				window.Dispatcher.BeginInvoke(new Action<IQuery>(sendQueryInMainThread), query);
			else
				sendMessage((int)MessageCode.QUERY, query);
		}

		public static void sendQuery(int queryCode)
		{
			sendMessage((int)MessageCode.QUERY, new CQuery(queryCode));
		}

		public static void sendQuery(int queryCode, string parameterName, object parameterValue)
		{
			sendMessage((int)MessageCode.QUERY, new CQuery(queryCode, parameterName, parameterValue));
		}

		public static object subscribeToMessage(int messageCode, Action<object> onMessage)
		{
			if (onMessage == null)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: onMessage is null");
				return null;
			}

			var callback = new MessageHandleDelegate(onMessage);
			if (_messageHandlers.ContainsKey(messageCode) == false)
			{
				_messageHandlers.Add(messageCode, callback);
			}
			else
			{
				if (_messageHandlers[messageCode] == null)
					_messageHandlers[messageCode] = callback;
				else
					_messageHandlers[messageCode] += callback;
			}

			return callback;
		}

		public static void unsubscribeFromMessage(int messageCode, object messageHandle)
		{
			var handler = messageHandle as MessageHandleDelegate;

			if (messageHandle == null)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: messageHandle is null");
				return;
			}
			if (_messageHandlers.ContainsKey(messageCode) == false)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
					"MessageBus: unknown messageCode");
				return;
			}

			// The handle must be the object subscribeToMessage returned. Removing the last handler
			// leaves null, which deletes the key, so later sends log an unknown code.
			if (_messageHandlers[messageCode] != null)
				_messageHandlers[messageCode] -= handler;

			if (_messageHandlers[messageCode] == null)
				_messageHandlers.Remove(messageCode);
		}

		#endregion

	}
}
