/*
 * A module that handles the queries whose operation codes it lists, against a model.
 */
using telrara.Model;

namespace telrara.Executors
{
	using telrara.Modules;

	public interface IExecutor : ITelraraModule
	{
		int[] getOperationCodes();
		void execute(IQuery query);
		IModel Model { get; set; }
	}
}
