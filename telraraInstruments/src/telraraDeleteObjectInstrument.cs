/*
 * Deletes the currently selected object through the message bus when its button or menu item is
 * chosen, but only if the object allows deletion by the user. select checks the current object,
 * then sends a DELETE_OBJECT query that asks for a confirmation dialog and a cursor change, and
 * follows it with a redraw of all views.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using telrara.Info;

namespace telrara.Instruments
{
    public class telraraDeleteObjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnDeleteObject");
            addComponentName("mnuDeleteObject");

            setToolTip("Delete");
            setHotKeyToolTip("Delete");
            setCheckCursor(true);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void select()
        {
            base.select();

            IObject current_object = getCurrentObject();
            if (current_object == null)
            {
                return;
            }
            if (current_object.isCanBeDeletedByUser() == false)
            {
                return;
            }

            CQuery query = new CQuery((int)QueryCode.DELETE_OBJECT);
            query.setParameter("Object", current_object);
            query.setParameter("IsShowQueryDialog", true);
            query.setParameter("IsChangeCursorAfterDeleting", true);
            MessageBus.sendQuery(query);
            // UPDATE_ALL_VIEWS is sent even if the user declines in the confirmation dialog.
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
        }

        /// <summary>
        /// Filters candidate objects for this instrument: null and objects the user may not delete
        /// both map to null, and anything else passes through unchanged.
        /// </summary>
        protected override IObject castToParent(IObject obj)
        {
            if(obj == null)
            {
                return null;
            }

            if (obj.isCanBeDeletedByUser() == false)
            {
                return null;
            }

            return obj;
        }
    }
}
