using telrara.Instruments;
using telrara.Objects;
using SD = System.Diagnostics;
using telrara.Buses;
using telrara.Executors;
using FireDistance.Info;

namespace FireDistance.Instruments
{
	/// <summary>Инструмент обновления расчёта.</summary>
	public class UpdateCalculationInstrument : CPushButtonInstrument
	{
		/// <summary>Инициализировать.</summary>
		public override void initialize()
		{
			base.initialize();
			addComponentName("mnuUpdateCalculation");
			addComponentName("btnUpdateCalculation");
			setToolTip("UpdateCalculation");
			setHotKeyToolTip("F5");
		}

		/// <summary>Можно создать объект в данном состоянии.</summary>
		public override bool isCreatable()
		{
			return true;
		}

		/// <summary>Выбрать объект.</summary>
		public override void select()
		{
			base.select();
			// Перед обновлением расчёта всегда сбрасываем режим расчета
			foreach (var cur_obj in _model.getObjectsCast<FireDistance.BaseClasses.IReportingObject>())
			{
				cur_obj.Reset();
			}

			// CHECK_IS_MODEL_CORRECT validates the model; a missing IsModelCorrect answer counts as false and
			// stops here.
			var query = new CQuery((int)FireDistanceQueryCode.CHECK_IS_MODEL_CORRECT);
			MessageBus.sendQuery(query);
			if (!query.getParameter("IsModelCorrect",false))
				return;
            // UPDATE_CALCULATION with a null current object is sent only when the model passed the check.
            query = new CQuery((int)FireDistanceQueryCode.UPDATE_CALCULATION);
            query.setParameter("CurrentObject", null);
            MessageBus.sendQuery(query);
        }
	}

}
