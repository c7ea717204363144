namespace telrara.Buses
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using telrara.Common;

	/// <summary>
	/// Persistent user settings, unlike the in-memory ParameterBus. They live as "name=value" lines
	/// in a file in the program's folder under the user's application data; each call reads the
	/// file, so a value set is seen at once and after a restart, converted back to the asked type.
	/// </summary>
	public static class ConfigBus
	{
		private static readonly string _fileName = CCommonFunctions.getFullFileName(Environment.SpecialFolder.ApplicationData, "settings.txt");
		private static readonly object _lock = new object();

		public static double UIScale
		{
			get { return getParameter("UIScale", 1.0); }
		}

		/// <summary>
		/// A blank or missing name, or a stored text that is no T, gives the default.
		/// </summary>
		public static T getParameter<T>(string parameterName, T defaultValue)
		{
			string text;
			if (string.IsNullOrWhiteSpace(parameterName) || !load().TryGetValue(parameterName, out text))
				return defaultValue;
			try
			{
				return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static void setParameter(string parameterName, object value)
		{
			if (string.IsNullOrWhiteSpace(parameterName))
				return;
			lock (_lock)
			{
				var parameters = load();
				parameters[parameterName] = Convert.ToString(value, CultureInfo.InvariantCulture);
				var lines = new List<string>();
				foreach (var p in parameters)
					lines.Add(p.Key + "=" + p.Value);
				File.WriteAllLines(_fileName, lines);
			}
		}

		private static Dictionary<string, string> load()
		{
			var parameters = new Dictionary<string, string>();
			lock (_lock)
			{
				if (File.Exists(_fileName))
					foreach (var line in File.ReadAllLines(_fileName))
					{
						int split = line.IndexOf('=');
						if (split > 0)
							parameters[line.Substring(0, split)] = line.Substring(split + 1);
					}
			}
			return parameters;
		}
	}
}
