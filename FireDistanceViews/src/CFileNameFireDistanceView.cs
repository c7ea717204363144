using telrara.Views;

namespace FireDistance.Views
{
    /// <summary>
    /// Вью для имени файла
    /// </summary>
    class CFileNameFireDistanceView : CFileNameView
    {
        /// <summary>
        /// Returning true lets this file-name view be created for this application.
        /// </summary>
        public override bool isCreatable()
        {
            return true;
        }
    }
}
