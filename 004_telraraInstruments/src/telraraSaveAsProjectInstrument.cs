using telrara.Buses;
using telrara.Executors;

namespace telrara.Instruments
{
    /// <summary>
    /// Save As runs the query and then marks the project changed.
    /// </summary>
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

            MessageBus.sendQuery(new CQuery(CQuery.eQuery.SaveProjectAs));
            // Sent unconditionally, whether or not the save-as dialog was completed.
            MessageBus.sendMessage(MessageBus.eMessage.ProjectChanged);
        }
    }
}
