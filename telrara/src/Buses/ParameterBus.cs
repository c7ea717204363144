/*
 * Shared static store from names to objects. setParameter ignores blank names and overwrites
 * existing ones; getParameter with a default returns that default for blank or missing names.
 */
namespace telrara.Buses
{
	using System.Collections.Generic;

	public class ParameterBus
	{
		#region Fields

		protected static Dictionary<string, object> _parameters = new Dictionary<string, object>();

		#endregion



		#region Methods

		public static void setParameter(string parameterName, object value)
		{
			if (string.IsNullOrWhiteSpace(parameterName))
				return;

			if (_parameters.ContainsKey(parameterName))
				_parameters[parameterName] = value;
			else
				_parameters.Add(parameterName, value);
		}

		public static T getParameter<T>(string parameterName, T defaultValue)
		{
			if (string.IsNullOrWhiteSpace(parameterName))
				return defaultValue;

			if (_parameters.ContainsKey(parameterName) == false)
				return defaultValue;

			return (T)_parameters[parameterName];
		}

		public static T getParameter<T>(string parameterName)
		{
			// Throws KeyNotFoundException for a missing name, and both getters throw
			// InvalidCastException when the stored type doesn't match.
			return (T)_parameters[parameterName];
		}

		#endregion

	}
}
