/*
 * Carries one request: an integer operation code, named parameters of any type, an optional model
 * and a result code. Parameters live in a dictionary keyed by name, so a later setParameter with
 * the same name replaces the earlier value. Blank names are logged as warnings through LogBus and
 * are otherwise ignored.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Info;
using telrara.Model;

namespace telrara.Executors
{
    public class CQuery : IQuery
    {
        private int _operationCode;
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private IModel _model;
        private ResultCode _resultCode;
        public CQuery()
        {
        }
        public CQuery(int operationCode)
        {
            _operationCode = operationCode;
        }
        public CQuery(int operationCode, string parameterName, object value)
        {
            _operationCode = operationCode;
            // Lets a query be built with its first parameter in one expression, as callers do with
            // "ClassName" or "ComponentName".
            setParameter(parameterName, value);
        }
        public void setParameter(string parameterName, object value)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CQuery. OperationCode: " + _operationCode.ToString() + " parameterName is Empty");
                return;
            }
            if (_parameters.ContainsKey(parameterName))
                _parameters[parameterName] = value;
            else
                _parameters.Add(parameterName, value);
        }
        /// <summary>
        /// Does no checks: a missing name throws KeyNotFoundException and a stored value of another
        /// type throws InvalidCastException, so use this only when the parameter is sure to be set.
        /// </summary>
        public T getParameter<T>(string parameterName)
        {
            return (T)_parameters[parameterName];
        }
        public T getParameter<T>(string parameterName, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CQuery. OperationCode: " + _operationCode.ToString() + " parameterName is Empty");
                return defaultValue;
            }
            // Only a missing name falls back to defaultValue; a value of the wrong type still
            // throws on the cast.
            if (_parameters.ContainsKey(parameterName))
                return (T)_parameters[parameterName];
            return defaultValue;
        }
        public bool isParameterExists(string parameterName)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CQuery. OperationCode: " + _operationCode.ToString() + " parameterName is Empty");
                return false;
            }
            return _parameters.ContainsKey(parameterName);
        }
        public int OperationCode { get { return _operationCode; } set { _operationCode = value; } }
        public IModel Model { get { return _model; } set { _model = value; } }
        public ResultCode ResultCode { get { return _resultCode; } set { _resultCode = value; } }
    }
}
