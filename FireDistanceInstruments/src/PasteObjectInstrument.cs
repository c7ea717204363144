using System;
using telrara.Instruments;
using telrara.Objects;
using telrara.Buses;
using FireDistance.BaseClasses;
using FireDistance.Info;
using telrara.Info;

namespace FireDistance.Instruments
{
	/// <summary>Вставляем объект из буфера.</summary>
	public class PasteObjectInstrument : CPushButtonInstrument
	{
		/// <summary>
		/// Empty means nothing has been copied; paste stays disabled in that state.
		/// </summary>
		private string _object_id = string.Empty;

		/// <summary>Инициализировать объект.</summary>
		public override void initialize()
		{
			base.initialize();
			addComponentName("mnuPasteObject");
			addComponentName("btnPasteObject");
			setToolTip("Paste");
			setHotKeyToolTip("Ctrl+V");
            MessageBus.subscribeToMessage((int)FireDistanceMessageCode.SAVE_OBJECTID_FOR_PASTE, onSaveObjectID);
            MessageBus.subscribeToMessage((int)FireDistanceMessageCode.GET_INSTRUMENT_ENABLED, onGetEnabledMessage);
            setCheckCursor(true);
        }

		/// <summary>Привести объект к родительскому типу.</summary>
		/// <param name="obj">Объект для приведения.</param>
		protected override IObject castToParent(IObject obj)
		{
			IObject res = null;
			// The paste target is the nearest ancestor of the given object, the object itself
			// included, with the same runtime type as the copied object's parent. It is null if
			// the copied object is gone, has no parent, or no such ancestor exists.
			var object_to_paste = _model.getObjectById(_object_id);
			if (object_to_paste != null)
			{
				var parent = object_to_paste.getParent();
				if (parent != null)
				{
					var type_parent = parent.GetType();
					for (var i = obj; i != null; i = i.getParent())
					{
						if (i.GetType().Equals(type_parent))
						{
							res = i;
							break;
						}
					}
				}
			}
			return res;
		}

        /// <summary>Сохранить ID объекта для создания.</summary>
        /// <param name="args">Аргументы сообщения, в данном случае аргумент содержит buff: IObject.</param>
        private void onSaveObjectID(object args)
		{
			// A null or non-object argument clears the stored id and disables paste.
			var buff = args as IObject;
			_object_id = string.Empty;
			if (buff != null)
			{
				_object_id = buff.getId();
				// The id is also published so other components can read what will be pasted.
				ParameterBus.setParameter("OBJECTID_FOR_PASTE", _object_id);
			}
			setEnabled(!string.IsNullOrEmpty(_object_id));
		}

        /// <summary>Обработчик запроса возможности действия.</summary>
        /// <param name="args">Аргументы сообщения.</param>
        private void onGetEnabledMessage(object args)
        {
            ParameterBus.setParameter("PasteObjectInstrumentEnabled", getEnabled());
        }


        /// <summary>Можно создать объект в данном состоянии.</summary>
        public override bool isCreatable()
		{
			return true;
		}

		/// <summary>Выбрать инструмент.</summary>
		public override void select()
		{
			// Hotkeys may call select even while the button is disabled, so the state is checked
			// here.
			if (!_isEnabled)
			{
				// Явно проверяем, разрешён ли инструмент
				return;
			}
			base.select();
			var object_to_paste = _model.getObjectById(_object_id);
			// The copied object may have been deleted since copying; paste then turns off.
			if (object_to_paste == null)
			{
				setEnabled(false);
			}
			else
			{
				// The clone is attached under the ancestor matching the original's parent type.
				// UPDATE_ALL_VIEWS is then sent after the clone's properties are updated.
				var clone = object_to_paste.Clone() as IObject;
				var parent = castToParent(_model.Cursor.Object);
				clone.setParent(parent);
				clone.UpdatePropertiesCondition(true);
				MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
			}
		}


        /// <summary>Изменилось состояние инструмента.</summary>
        public override void onCursorChanged()
		{
			if (!_isCheckCursor)
				return;
			UpdateState();
		}

		/// <summary>Обновить состояние.</summary>
		public override void UpdateState()
		{
			var status = !string.IsNullOrEmpty(_object_id);
			var obj = _model.getObjectById(_object_id);
			// Buildings can be pasted with no matching ancestor; other objects need one under the
			// cursor.
			if (!(obj is IBuilding) && castToParent(getCurrentObject()) == null)
			{
				status = false;
			}

			setEnabled(status);
		}
	}
}
