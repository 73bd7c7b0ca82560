/*
 * Range selector with long-valued dependency properties for the outer bounds (Minimum, Maximum),
 * the selected span (StartValue, EndValue), a position inside that span (CurrentValue) and a step
 * size (SmallChanged). Every assignment to CurrentValue goes through a coerce callback that clamps
 * it into [StartValue, EndValue]. Moving StartValue or EndValue does not re-run that coercion, so
 * the range slider's ValueChanged handler checks CurrentValue again and reassigns it.
 */
using GalaSoft.MvvmLight.Views;
using System.Windows;
using System.Windows.Controls;

namespace VideoEditor.Views
{
    /// <summary>
    /// SelectionRangeSlider.xaml 的交互逻辑
    /// </summary>
    public partial class SelectionRangeSlider : UserControl
    {
        //滑动器[基础版本]
        #region
        public SelectionRangeSlider()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default of 100 matches Maximum's default, so a fresh control selects the whole
        /// 0..100 range.
        /// </summary>
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)100));
        public long EndValue
        {
            get { return (long)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }


        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)100));
        public long Maximum
        {
            get { return (long)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }


        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)0));
        public long Minimum
        {
            get { return (long)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }


        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)0));
        public long StartValue
        {
            get { return (long)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        /// <summary>
        /// Default 0, no change callback, and a coerce callback that keeps the value inside the
        /// selected span.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)0, null, CurrentValueCoerceValueCallback));
        public long CurrentValue
        {
            get { return (long)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        /// <summary>
        /// set current value to current valid selection range
        /// </summary>
        /// <param name="d"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        public static object CurrentValueCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Example: with StartValue 10 and EndValue 50, setting 70 gives 50, setting 5 gives
            // 10, and 30 stays 30. EndValue is tested first, so if StartValue is above EndValue
            // (60 and 50), a value of 55 becomes 50.
            var val = (long)baseValue;
            var sldr = d as SelectionRangeSlider;

            if (val > sldr.EndValue)
            {
                return sldr.EndValue;
            }
            else if (val < sldr.StartValue)
            {
                return sldr.StartValue;
            }
            return val;
        }

        /// <summary>
        /// keep the current value inside the selection range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RangeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<HandyControl.Data.DoubleRange> e)
        {
            // Each assignment here passes through CurrentValueCoerceValueCallback again, so the
            // stored result is still clamped against both ends.
            if (CurrentValue > EndValue)
            {
                CurrentValue = EndValue;
            }

            if (CurrentValue < StartValue)
            {
                CurrentValue = StartValue;
            }
        }

        public static readonly DependencyProperty SelectionValueProperty;


        /// <summary>
        /// Step size used by the control's XAML, defaulting to 100.
        /// </summary>
        public static readonly DependencyProperty SmallChangedProperty = DependencyProperty.Register("SmallChanged", typeof(long), typeof(SelectionRangeSlider), new PropertyMetadata((long)100));
        public long SmallChanged
        {
            get { return (long)GetValue(SmallChangedProperty); }
            set { SetValue(SmallChangedProperty, value); }
        }


        #endregion
    }
}
