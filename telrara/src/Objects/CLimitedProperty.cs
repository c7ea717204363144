/*
 * Property base with numeric bounds. Every setValue first runs checkValue, which accepts int and
 * double values within MinValue to MaxValue inclusive. Otherwise it shows an error box naming the
 * owner object and the property. Rejected values never reach the base setter.
 */
using System;
using System.Windows;
using telrara.Properties;
namespace telrara.Objects
{
	public class CLimitedProperty<T> : CProperty<T>, ILimitedProperty
	{
		/// <summary>
		/// The bounds default to the full double range, so nothing is refused until MinValue or
		/// MaxValue is set. Int values are compared against these doubles.
		/// </summary>
		protected double _MinValue = double.MinValue;
		protected double _MaxValue = double.MaxValue;

		public CLimitedProperty() : base(){}

		public CLimitedProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public double MinValue
		{
			get { return _MinValue; }
			set { _MinValue = value; }
		}

		public double MaxValue
		{
			get { return _MaxValue; }
			set { _MaxValue = value; }
		}

		public override bool setValue(T value)
		{
			// The short-circuit order matters: the base setter runs only after checkValue passes.
			// For example, with MinValue 0 a value of -1 shows a message and returns false, and
			// the old value is kept.
			return checkValue(value) && base.setValue(value);
		}

		public bool checkValue(T value)
		{
			// Starts false, so any T other than int or double is refused by setValue.
			bool result = false;
			if (typeof(T) == typeof(int))
			{
				int intValue = Convert.ToInt32(value);
				if (intValue < MinValue)
				{
					MessageBox.Show(
						$"{Resources.ValueMustNotBeLessError} {MinValue}.\n{_linkedObject.getName()}. {DisplayName}",
						Resources.Error,
						MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else if (intValue > MaxValue)
				{
					MessageBox.Show(
						$"{Resources.ValueMustNotBeNoMoreError} {MaxValue}.\n{_linkedObject.getName()}. {DisplayName}",
						Resources.Error,
						MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else
				{
					result = true;
				}
			}
			else if (typeof(T) == typeof(double))
			{
				double doubleValue = Convert.ToDouble(value);
				// NaN bypasses the bounds and is accepted; CDoubleProperty uses NaN for an empty
				// value.
				if (double.IsNaN(doubleValue))
				{
					result = true;
				}
				else if (doubleValue < MinValue)
				{
					MessageBox.Show(
						$"{Resources.ValueMustNotBeLessError} {MinValue}.\n{_linkedObject.getName()}. {DisplayName}",
						Resources.Error,
						MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else if (doubleValue > MaxValue)
				{
					MessageBox.Show(
						$"{Resources.ValueMustNotBeNoMoreError} {MaxValue}.\n{_linkedObject.getName()}. {DisplayName}",
						Resources.Error,
						MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else
				{
					result = true;
				}
			}

			return result;
		}
	}
}
