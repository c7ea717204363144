/*
 * Contract for one editable value of an IObject. The value is set as an object or parsed from a
 * string, formatted back to a string, and described for an editor by name, category, order,
 * visibility, width and tooltips. Change notification goes through two callback slots, OnChange
 * and OnChangedByUser, and each can also be set by a method.
 */
using System;
using telrara.Common;

namespace telrara.Objects
{
	using System.Windows;

	public interface IProperty : ICloneable
    {
        #region methods

        void Destroy();

        bool setValue(object value);

        object getValueAsObject();

        bool parse(string str);

        string ToFormattedString();

        void onValueChanged();

	    void onValueChangedByUser();

		void setOnChange(Action<object> onChange);

		void setOnChangedByUser(Action<object> onChange);

	    Action<object> OnChange { get; set; }

		Action<object> OnChangedByUser { get; set; }
		#endregion

		#region editor properties

		string EditorType { get; set; }

        string Name { get; set; }

        string DisplayName { get; set; }

        string Category { get; set; }

        int Order { get; set; }

        IObject LinkedObject { get; set; }

        /// <summary>
        /// ValueType and IsVisibleForGroupObject are read-only; every other editor property can be
        /// set.
        /// </summary>
        Type ValueType { get; }

        bool IsReadOnly { get; set; }

        bool IsVisible { get; set; }

        bool IsVisibleForGroupObject { get; }
        
        bool IsUndefinedState { get; set; }

        double WidthEditField { get; set; }

        double MinWidthEditField { get; set; }

        string ToolTip { get; set; }
        string ToolTipEx { get; set; }
        string MeasureUnit { get; set; }
        bool isInReport { get; set; }
        bool isAffectsTheResult { get; set; }
        int Tag { get; set; }

        TextWrapping TextWrapping { get; set; }

        bool AcceptsReturn { get; set; }

        #endregion
    }
}
