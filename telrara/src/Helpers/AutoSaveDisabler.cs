/*
 * Pauses the model's timed project auto-save for the life of a using block and resumes it on
 * Dispose; with a null model both steps are skipped.
 */
using telrara.Model;
using System;

namespace telrara.Helpers
{
    public class AutoSaveDisabler : IDisposable
    {
        public AutoSaveDisabler(IModel model)
        {
            if (model != null)
            {
                _model = model;
                _model.PauseTimeAutoSaveProject();
            }
        }

        public void Dispose()
        {
            if (_model != null)
            {
                _model.ResumeTimeAutoSaveProject();
            }
        }

        private IModel _model;
    }
}
