/*
 * Request object that carries an operation code, a model, named parameters and a result code. It
 * offers two getParameter forms, one taking a fallback value, and isParameterExists to test a name
 * first.
 */
using telrara.Model;

namespace telrara.Executors
{
	using telrara.Info;

	public interface IQuery
	{
		void setParameter(string parameterName, object value);
		T getParameter<T>(string parameterName);
		T getParameter<T>(string parameterName, T defaultValue);
		bool isParameterExists(string parameterName);
		int OperationCode { get; set; }
		IModel Model { get; set; }
		ResultCode ResultCode { get; set; }
	}
}
