using telrara.Instruments;
using telrara.Objects;
using SD = System.Diagnostics;
using telrara.Buses;
using telrara.Executors;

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

			// Query 4100 validates the model; a missing IsModelCorrect answer counts as false and
			// stops here.
			var query = new CQuery(4100);
			MessageBus.sendQuery(query);
			if (!query.getParameter("IsModelCorrect",false))
				return;
            // Query 4101 with a null current object is sent only when the model passed the check.
            query = new CQuery(4101);
            query.setParameter("CurrentObject", null);
            MessageBus.sendQuery(query);
        }
	}

}
