/*
 * Base for executors that handle queries: a subclass registers the operation codes it serves
 * through addOperationCode and implements execute, and getOperationCodes returns a copy of those
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using telrara.Buses;
using telrara.Info;
using telrara.Model;
using telrara.Modules;

namespace telrara.Executors
{
    public abstract class CExecutor : CTelraraModule, IExecutor
    {
        private List<int> _operationCodes;
        protected IModel _model;
        public abstract void execute(IQuery query);
        public override void initialize()
        {
            _operationCodes = new List<int>();
        }
        public int[] getOperationCodes()
        {
            return _operationCodes.ToArray();
        }
        /// <summary>
        /// Needs initialize to have run first, since the list is created there; a code already
        /// registered is ignored.
        /// </summary>
        protected void addOperationCode(int operationCode)
        {
            if (_operationCodes.Contains(operationCode))
                return;
            _operationCodes.Add(operationCode);
        }
        public IModel Model{get{return _model;}set{_model = value;}}
    }
}
