/*
 * Checks the model before further work and reports the result through the query. execute handles
 * only CHECK_IS_MODEL_CORRECT. IsModelCorrect runs the wall-material check first and the neighbour
 * check second, and stops at the first check that finds offending buildings, so one run shows at
 * most one warning. Each warning lists the offending building names. The IsModelCorrect parameter
 * is set to true only when both checks pass; on failure nothing is set, so a caller must treat a
 * missing parameter as failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using telrara.Buses;
using telrara.Executors;
using telrara.Model;
using FireDistance.BaseClasses;
using FireDistance.Info;

namespace FireDistance.Executors
{
    /// <summary>
    /// Класс исполнителя проверки модели.
    /// </summary>
    public class ModelValidatorExecutor : CExecutor
    {
        /// <summary>
        /// Выполняет инициализацию исполнителя.
        /// </summary>
        public override void initialize()
        {
            base.initialize();

            // Добавление поддержки команд.
            addOperationCode((int)FireDistanceQueryCode.CHECK_IS_MODEL_CORRECT);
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
        /// Выполняет операцию проверки модели.
        /// </summary>
        /// <param name="query">CQuery.</param>
        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            if(query.OperationCode == (int)FireDistanceQueryCode.CHECK_IS_MODEL_CORRECT)
            {
                if(IsModelCorrect())
					query.setParameter("IsModelCorrect", true);
            }
        }

		private bool IsModelCorrect()
		{
			if (IsHaveBuildingsWithEmptyWallMaterialsList())
				return false;
            if (IsHaveBuildingsWithoutNeighbours())
                return false;
            return true;
		}

		private bool IsHaveBuildingsWithEmptyWallMaterialsList()
		{
			// The query is lazy, so Any, and later Select when building the warning text, each
			// enumerate the model's buildings again.
			IEnumerable<IBuilding> buildingsWithNoMaterials = _model.getObjectsCast<IBuilding>().
														   Where(b => !b.WallMaterials.Any());

			if (buildingsWithNoMaterials.Any())
			{
				MessageBox.Show("У следующих зданий не указаны материалы поверхности наружных конструкций:\n" +
								string.Join(";\n", buildingsWithNoMaterials.Select(b => b.Name)) + ".",
								"Проверка модели", MessageBoxButton.OK, MessageBoxImage.Warning);
				return true;
			}
			return false;
		}

		private bool IsHaveBuildingsWithoutNeighbours()
		{
			// A building passes when it is itself an INeighbour or has at least one INeighbour
			// child; for example, a building with only non-neighbour children is listed.
			IEnumerable<IBuilding> buildingsWithoutNeighbours = _model.getObjectsCast<IBuilding>().
														  Where(b => !(b is INeighbour) &&
																   !b.getChildsCast<INeighbour>().Any());

			if (buildingsWithoutNeighbours.Any())
			{
				MessageBox.Show("У следующих зданий не указаны соседние объекты:\n" +
								string.Join(";\n", buildingsWithoutNeighbours.Select(b => b.Name)) + ".",
								"Проверка модели", MessageBoxButton.OK, MessageBoxImage.Warning);
				return true;
			}
			return false;
		}
	}
}
