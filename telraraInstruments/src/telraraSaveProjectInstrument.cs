/*
 * Saves the current project with a SAVE_PROJECT query when its button, menu item or Ctrl+S is
 * used, then broadcasts UPDATE_ALL_VIEWS so every view can redraw.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;

namespace telrara.Instruments
{
    public class telraraSaveProjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnSaveProject");
            addComponentName("mnuSaveProject");

            setToolTip("Save");
            setHotKeyToolTip("Ctrl+S");
        }

        public override bool isCreatable()
        {
            return true;
        }
        
        public override void select()
        {
            base.select();

            // No result is read back from the query, so the refresh below is sent in every case.
            MessageBus.sendQuery(new CQuery((int)QueryCode.SAVE_PROJECT));
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
        }
    }
}
