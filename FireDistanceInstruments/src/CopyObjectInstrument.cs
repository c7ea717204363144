using telrara.Instruments;
using telrara.Objects;
using telrara.Buses;
using FireDistance.Info;

namespace FireDistance.Instruments
{
	/// <summary>Выбираем объект, который будет добавлен в буфер обмена.</summary>
	public class CopyObjectInstrument : CPushButtonInstrument
	{
		/// <summary>Инициализировать объект.</summary>
		public override void initialize()
		{
			base.initialize();
			addComponentName("mnuCopyObject");
			addComponentName("btnCopyObject");
			setToolTip("Copy");
			setHotKeyToolTip("Ctrl+C");
            // GET_INSTRUMENT_ENABLED asks every instrument to publish its enabled state on the parameter
            // bus.
            MessageBus.subscribeToMessage((int)FireDistanceMessageCode.GET_INSTRUMENT_ENABLED, onGetEnabledMessage);
            setCheckCursor(true);
        }

		/// <summary>Можно создать объект в данном состоянии.</summary>
		public override bool isCreatable()
		{
			return true;
		}

		/// <summary>Привести объект к родительскому объекту.</summary>
		/// <param name="obj">Объект для приведения.</param>
		protected override IObject castToParent(IObject obj)
		{
			// Copy works on the selected object itself, not on a parent.
			return obj;
		}

		/// <summary>Выбрать инструмент.</summary>
		public override void select()
		{
			// The base call runs first; then the current object, possibly null, is broadcast as
			// SAVE_OBJECTID_FOR_PASTE, which the paste instrument stores as its source.
			base.select();
            MessageBus.sendMessage((int)FireDistanceMessageCode.SAVE_OBJECTID_FOR_PASTE, getCurrentObject());
        }

        /// <summary>Обработчик запроса возможности действия.</summary>
        /// <param name="args">Аргументы сообщения.</param>
        private void onGetEnabledMessage(object args)
        {
            // The parameter name must match the one the requester reads back.
            ParameterBus.setParameter("CopyObjectInstrumentEnabled", getEnabled());
        }

    }
}
