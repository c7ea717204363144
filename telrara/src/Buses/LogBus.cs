/*
 * Appends timestamped, priority-tagged lines to a debug log file whose path CCommonFunctions
 * resolves once. addRecord makes writers take turns on a shared lock, and each record opens,
 * appends and closes the file. clearLog deletes the file, so the next record starts a new one.
 */
namespace telrara.Buses
{
	using System;
	using System.Text;

	using telrara.Info;
	using System.IO;
	using telrara.Common;

	public static class LogBus
	{

		public static void addRecord(MessagePriority priority, string message)
		{
			// Records may come from several threads at once; one writer at a time.
			lock (_lock)
				writeToFile(priority, message);
		}

		private static readonly object _lock = new object();

		public static void clearLog()
		{
			File.Delete(_debug_logFileName);
		}


		private static string _debug_logFileName = CCommonFunctions.getFullFileNameFromCommonApp("debug_log.txt");

		private static void writeToConsole(MessagePriority priority, string message)
		{
			var builder = new StringBuilder(DateTime.Now.ToString() + " ");
			builder.Append("Sender: " + "ErrorBus" + " ");
            builder.Append("Priority: " + priority.ToString() + " ");
            builder.Append("Message: " + message);
		}

		private static void writeToFile(MessagePriority priority, string message)
		{
			StringBuilder builder = new StringBuilder(DateTime.Now.ToString() + " ");
			builder.Append("Sender: " + "ErrorBus" + " ");
			builder.Append("Priority: " + priority.ToString() + " ");
            builder.Append("Message: " + message);
			// File.AppendText creates the file when it is missing, and the using block closes it
			// after each line.
			using (StreamWriter sw = File.AppendText(_debug_logFileName))
			{
				sw.WriteLine(builder.ToString());
			}
		}
	}

}
