/*
 * Shows a picture for the selected object in a WPF Image control. Every full update and cursor
 * change reloads the source on the control's dispatcher thread. getImageSource first tries the
 * file path from getImagePath. When no such file exists, it reads the image bytes from the project
 * package named by the "ProjectFileName" parameter, using the current object's resource key or, if
 * that entry is empty, its prototype's key. Visibility follows the cursor rules of the base class.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Objects;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace telrara.Views
{
    /// <summary>
    /// Базовый класс для представлений отображения картинки
    /// </summary>
    public abstract class CImageView : CCursorView
    {
        #region Fields
        /// <summary>
        /// Элемент управления картинкой
        /// </summary>
        protected Image _image;
        #endregion

        #region Methods
        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public override void linkWithControl(object control)
        {
            // Other control types are ignored, leaving _image null so that updates and visibility
            // changes do nothing.
            if (control is Image)
            {
                _image = control as Image;
            }
        }

        /// <summary>
        /// Полное обновление представления
        /// </summary>
        public override void update()
        {
            base.update();
            fullUpdateImage();
        }

        /// <summary>
        /// Обработка изменения курсора
        /// </summary>
        public override void onCursorChanged()
        {
            // Visibility is settled first, then the picture is reloaded even when the control has
            // just been hidden.
            base.onCursorChanged();
            fullUpdateImage();
        }

        /// <summary>
        /// Установка видимости элементов управления
        /// </summary>
        protected override void setControlsVisible(bool isVisible)
        {
            base.setControlsVisible(isVisible);

            //установка видимости контролов
            if (_image == null) return;
            // A call from a non-UI thread re-posts this same method to the control's dispatcher
            // asynchronously, so the change happens later, not before this call returns.
            if (!_image.Dispatcher.CheckAccess())
            {
                _image.Dispatcher.BeginInvoke(new Action<bool>(setControlsVisible), isVisible);
            }
            else
            {
                if (isVisible)
                {
                    _image.Visibility = Visibility.Visible;
                }
                else
                {
                    _image.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Полное обновление картинки
        /// </summary>
        protected virtual void fullUpdateImage()
        {
            if (_image == null) return;
            if (!_image.Dispatcher.CheckAccess())
            {
                _image.Dispatcher.BeginInvoke(new Action(fullUpdateImage));
            }
            else
            {
                try
                {
                    // The result is cast with as, so an override returning anything other than a
                    // BitmapImage clears the picture. An exception while loading is logged and
                    // clears it too, so the previous object's picture is not shown.
                    _image.Source = getImageSource() as BitmapImage;
                }
                catch (Exception e)
                {
                    _image.Source = null;
                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_NON_CRITICAL_ERROR, "CImageView: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Получить источник картинки
        /// </summary>
        /// <returns></returns>
        public virtual object getImageSource()
        {
            var imagePath = getImagePath();
            
            if (string.IsNullOrWhiteSpace(imagePath)) return null;            
            if (File.Exists(imagePath)) //чтение из файла
            {
                BitmapImage result = new BitmapImage();
                result.BeginInit();
                // OnLoad reads the whole file during EndInit, so the file is not kept open.
                // IgnoreImageCache makes a changed file at the same path load again instead of
                // coming from the cache.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                result.UriSource = new Uri(imagePath);
                result.EndInit();
                return result;
            }
            else
            {//чтение из архива
                string projectFileName = Buses.ParameterBus.getParameter<string>("ProjectFileName", string.Empty);
                // The archive branch needs an existing project file, and loadImageStream reads the
                // same parameter, so this guard keeps it from opening a missing package.
                if (string.IsNullOrWhiteSpace(projectFileName)) return null;
                if (!File.Exists(projectFileName)) return null;

                using (MemoryStream stream = new MemoryStream())
                {
                    loadImageStream(stream);
                    // An empty stream means neither resource key produced data, so null is
                    // returned.
                    if (stream.Length > 0)
                    {
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        // With OnLoad the bitmap copies the stream data during EndInit, so it
                        // stays usable after the using block disposes the stream.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = stream;
                        image.EndInit();
                        return image;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Получить путь к картинке
        /// </summary>
        /// <returns></returns>
        public virtual string getImagePath()
        {
            // Returns a fixed absolute path. When a file exists there, it takes precedence over
            // the package resource for every object.
            return @"W:\user1\Fire\FireSafety\docs\рекомендации_пример 1\ex1\Сценарий_01_VISIBILITY_PBZ_1.75\SOOT VISIBILITY_00240.png";
        }

        /// <summary>
        /// Загрузка потока с данными картинки
        /// </summary>
        /// <param name="stream">Поток, куда загружать данные</param>
        public virtual void loadImageStream(Stream stream)
        {
            IObject currentObject = getCurrentObject();

            if (currentObject == null) return;

            CResourceProperty resProperty = currentObject.getProperty<CResourceProperty>();
            if (resProperty == null) return;
            string resourceName = resProperty.getResourceKey();
            if (string.IsNullOrWhiteSpace(resourceName)) return;

            string projectFileName = Buses.ParameterBus.getParameter<string>("ProjectFileName", string.Empty);

            try
            {
                Project.ProjectPackageManager packageManager = new Project.ProjectPackageManager();
                // The package entry name is the resource key with a leading slash.
                packageManager.readDataFromPackage(projectFileName, "/" + resourceName, stream);
                //если поток данных по ключу ресурса нулевой, то пробуем получить ресурс у прототипа
                if (stream.Length == 0 && !string.IsNullOrWhiteSpace(resProperty.ClonePrototypeResourceKey))
                {
                    // The prototype's entry is read into the same stream, which relies on the
                    // first read having written nothing.
                    packageManager.readDataFromPackage(projectFileName, "/" + resProperty.ClonePrototypeResourceKey, stream);
                }
                
                
            }
            catch (Exception)
            {
                
            }

            // Rewinds the stream so the caller's BitmapImage reads from the start. The early
            // returns above skip this but leave the stream untouched.
            stream.Position = 0;
        }

        #endregion
    }
}
