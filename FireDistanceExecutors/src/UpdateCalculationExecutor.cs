using telrara.Buses;
using telrara.Executors;
using telrara.Helpers;
using FireDistance.BaseClasses;
using FireDistance.Info;
using telrara.Info;
using System.Linq;

namespace FireDistance.Executors;

/// <summary>
/// Recalculates every building that is not itself a neighbour, then notifies listeners that the
/// model changed.
/// </summary>
public class UpdateCalculationExecutor : CExecutor
{
	/// <summary>
	/// Выполняет инициализацию исполнителя.
	/// </summary>
	public override void initialize()
	{
		base.initialize();

		// Добавление поддержки команд.
		addOperationCode((int)FireDistanceQueryCode.UPDATE_CALCULATION);
	}

	/// <summary>
	/// Возвращает признак того, что объект может быть создан.
	/// </summary>
	/// <returns>Признак создания объекта.</returns>
	public override bool isCreatable()
	{
		return true;
	}

	/// <summary>
	/// Выполняет операцию пересчета.
	/// </summary>
	/// <param name="query">CQuery.</param>
	public override void execute(IQuery query)
	{
		if (query == null)
			return;
		CalculateAll();
		MessageBus.sendMessage((int)MessageCode.UPDATE_OBJECT_REPORT, null);
	}

	private void CalculateAll()
	{
		// Autosave is suspended while the buildings are recalculated and restored on dispose, even
		// if Calculate throws.
		using (new AutoSaveDisabler(_model))
		{
			var buildings = _model.getObjectsCast<IBuilding>().Where(b => !(b is INeighbour));
			foreach (var building in buildings)
			{
				building.Calculate();
			}
		}
	}
}
