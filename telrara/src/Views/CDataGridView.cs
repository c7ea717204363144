/*
 * Base for views that show the selected object's data in a WPF DataGrid. Linking the grid
 * immediately calls initializeColumns. Every full update or cursor change first applies the base
 * visibility rules and then calls fullUpdateTable. Both hooks are empty here for subclasses to
 * fill.
 */
using System;
using System.Windows.Controls;

namespace telrara.Views
{
    /// <summary>
    /// Базовый класс для представлений отображения таблиц
    /// </summary>
    public abstract class CDataGridView : CCursorView
    {
        #region Fields
        /// <summary>
        /// Элемент управления таблицей
        /// </summary>
        protected DataGrid _dataGrid;
        #endregion

        #region Methods
        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public override void linkWithControl(object control)
        {
            if (control is DataGrid)
            {
                _dataGrid = control as DataGrid;
                // This is called right after _dataGrid is set, so the override can add columns to
                // it. Linking a second grid runs it again on that grid.
                initializeColumns();
            }
        }

        /// <summary>
        /// Полное обновление представления
        /// </summary>
        public override void update()
        {
            base.update();
            fullUpdateTable();
        }

        /// <summary>
        /// Обработка изменения курсора
        /// </summary>
        public override void onCursorChanged()
        {
            base.onCursorChanged();
            // fullUpdateTable runs on the caller's thread; unlike visibility, it is not marshalled
            // to the dispatcher here.
            fullUpdateTable();
        }

        /// <summary>
        /// Установка видимости элементов управления
        /// </summary>
        protected override void setControlsVisible(bool isVisible)
        {
            base.setControlsVisible(isVisible);

            //установка видимости контролов
            if (_dataGrid == null) return;
            // A call from a non-UI thread is re-posted asynchronously to the grid's dispatcher,
            // where the same check then passes.
            if (!_dataGrid.Dispatcher.CheckAccess())
            {
                _dataGrid.Dispatcher.BeginInvoke(new Action<bool>(setControlsVisible), isVisible);
            }
            else
            {
                if (isVisible)
                {
                    _dataGrid.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    _dataGrid.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Инициализация столбцов таблицы
        /// </summary>
        protected virtual void initializeColumns()
        {
        }

        /// <summary>
        /// Полное обновление таблицы
        /// </summary>
        protected virtual void fullUpdateTable()
        {
        }

        /// <summary>
        /// Добавить подсказку к ячейкам столбца
        /// </summary>
        protected void addColumnTooltip(DataGridColumn column, string toolTipText)
        {
            System.Windows.Style toolTipCellStyle = new System.Windows.Style(typeof(DataGridCell));
            toolTipCellStyle.Setters.Add(new System.Windows.Setter(System.Windows.FrameworkElement.ToolTipProperty, toolTipText));
            // Each call assigns new cell and header styles, so any style the column already had is
            // discarded, and calling it twice keeps only the last text.
            column.CellStyle = toolTipCellStyle;

            System.Windows.Style toolTipHeaderStyle = new System.Windows.Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
            // The header gets the same text, so the hint shows over the column header as well as
            // over every cell.
            toolTipHeaderStyle.Setters.Add(new System.Windows.Setter(ToolTipService.ToolTipProperty, toolTipText));
            column.HeaderStyle = toolTipHeaderStyle;
        }
        #endregion
    }
}
