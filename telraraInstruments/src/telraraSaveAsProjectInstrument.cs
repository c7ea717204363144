/*
 * Asks for the project to be saved under a new name by sending a SAVE_AS_PROJECT query from its
 * button or menu item, then tells every view to redraw.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;

namespace telrara.Instruments
{
    public class telraraSaveAsProjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnSaveAsProject");
            addComponentName("mnuSaveAsProject");

            setToolTip("SaveAs");
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void select()
        {
            base.select();

            MessageBus.sendQuery(new CQuery((int)QueryCode.SAVE_AS_PROJECT));
            // Views are refreshed as soon as the query call returns, whatever its outcome.
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
        }
    }
}
