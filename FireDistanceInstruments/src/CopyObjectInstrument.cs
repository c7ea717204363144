using telrara.Instruments;
using telrara.Objects;
using telrara.Buses;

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
            // Message 4099 asks every instrument to publish its enabled state on the parameter
            // bus.
            MessageBus.subscribeToMessage(4099, onGetEnabledMessage);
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
			// message 4098, which the paste instrument stores as its source.
			base.select();
			var obj = getCurrentObject();
            MessageBus.sendMessage(4098, obj);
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
