/*
 * Shows the PNG files of one folder as a list of WPF Image elements in a ListView. On full update
 * and cursor change, the item source is rebuilt on the control's dispatcher from getFolderName,
 * and visibility follows the cursor rules of the base class. Linking the ListView also attaches an
 * empty context menu, which subclasses fill in onContextMenuOpening each time it opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace telrara.Views
{
    /// <summary>
    /// Базовый класс для представлений отображения списка картинок
    /// </summary>
    public abstract class CImageListView : CCursorView
    {
        #region Fields
        /// <summary>
        /// Визуальный элемент управления
        /// </summary>
        protected ListView _listView;

        /// <summary>
        /// ContextMenu
        /// </summary>
        protected ContextMenu _contextMenu;

        /// <summary>
        /// Размер картинки
        /// </summary>
        protected int _imageSize = 300;

        #endregion

        #region Methods

        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public override void linkWithControl(object control)
        {
            // Controls of other types are ignored. The menu is created here, so _contextMenu stays
            // null until a ListView is linked.
            if (control is ListView)
            {
                _listView = control as ListView;
                _contextMenu = new ContextMenu();
                _listView.ContextMenu = _contextMenu;
                _listView.ContextMenuOpening += _listView_ContextMenuOpening;
            }
        }

        /// <summary>
        /// Обработка контекстного меню
        /// </summary>
        private void _listView_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // This runs before the menu is shown, so items added to _contextMenu in the override
            // appear in the same opening.
            onContextMenuOpening();
        }

        /// <summary>
        /// Обработка контекстного меню
        /// </summary>
        protected virtual void onContextMenuOpening()
        {
        }

        /// <summary>
        /// Полное обновление представления
        /// </summary>
        public override void update()
        {
            base.update();
            fullUpdateList();
        }

        /// <summary>
        /// Обработка изменения курсора
        /// </summary>
        public override void onCursorChanged()
        {
            // Visibility is updated first, and the list is then rebuilt whatever the result.
            base.onCursorChanged();
            fullUpdateList();
        }

        /// <summary>
        /// Установка видимости элементов управления
        /// </summary>
        protected override void setControlsVisible(bool isVisible)
        {
            base.setControlsVisible(isVisible);

            //установка видимости контролов
            if (_listView == null) return;
            // A call from a non-UI thread is re-posted asynchronously to the list's dispatcher.
            if (!_listView.Dispatcher.CheckAccess())
            {
                _listView.Dispatcher.BeginInvoke(new Action<bool>(setControlsVisible), isVisible);
            }
            else
            {
                if (isVisible)
                {
                    _listView.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    _listView.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Полное обновление списка
        /// </summary>
        protected virtual void fullUpdateList()
        {
            if (_listView == null) return;
            if (!_listView.Dispatcher.CheckAccess())
            {
                _listView.Dispatcher.BeginInvoke(new Action(fullUpdateList));
            }
            else
            {
                // A null result, for a missing folder or a folder with no PNG files, empties the
                // list. A value that is not IEnumerable also becomes null.
                _listView.ItemsSource = getItems() as System.Collections.IEnumerable;
            }
        }

        /// <summary>
        /// Получить источник данных для элементов списка
        /// </summary>
        public virtual object getItems()
        {
            string folderName = getFolderName();
            if (string.IsNullOrWhiteSpace(folderName)) return null;
            if (!Directory.Exists(folderName)) return null;

            // Only the top folder is searched, for files with the png extension.
            string[] imageNames = Directory.GetFiles(folderName, "*.png");

            if (imageNames.Length == 0) return null;

            //заполнить список
            List<Image> images = new List<Image>();
            foreach (var imageName in imageNames)
            {
                try
                {
                    // Each item is a ready UI element rather than a path, so the list shows the
                    // pictures without an item template.
                    Image image = new Image();
                    BitmapImage img = new BitmapImage();

                    img.BeginInit();
                    // IgnoreImageCache and OnLoad make a replaced file load fresh and release the
                    // file after EndInit.
                    img.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.UriSource = new Uri(imageName);
                    img.EndInit();

                    image.Source = img;
                    // Each picture is fitted into a square of _imageSize, 300 by default, with a
                    // 5-unit margin on every side, so one item takes 310 by 310 units.
                    image.Height = image.Width = _imageSize;
                    image.Margin = new System.Windows.Thickness(5);
                    // A file that fails to load is skipped, so the list can hold fewer images than
                    // the folder has PNG files, or even none.
                    images.Add(image);
                }
                catch (Exception)
                {
                }
            }

            return images;
        }

        /// <summary>
        /// Получить имя папки
        /// </summary>
        /// <returns></returns>
        public virtual string getFolderName()
        {
            // Returns a fixed absolute folder for every object unless a subclass overrides it.
            return @"W:\user1\Fire\FireSafety\docs\рекомендации_пример 1\ex1\Сценарий_01_VISIBILITY_PBZ_1.75";
        }
        #endregion
    }
}
