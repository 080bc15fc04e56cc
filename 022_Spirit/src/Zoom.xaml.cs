/*
 * User control that keeps a zoom factor, where 1.0 is 100%, in step with a slider, a percent label
 * and buttons. The slider is logarithmic: raising the negated slider Minimum to a power maps
 * position to zoom, so equal slider steps multiply the zoom by equal factors, and both conversions
 * need Minimum below zero and not -1. The change callback refreshes the label and moves the slider
 * with its handler detached, so the two do not loop.
 */
namespace Spirit
{
    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion Using directives

    public partial class Zoom : UserControl
    {
        #region Constructor

        public Zoom()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Zoom Value Dependency Property

        /// <summary>
        /// The default is 1.25, shown as 125%, and the property binds two-way unless a binding says
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty ZoomValueProperty
            = DependencyProperty.Register(
                "ZoomValue",
                typeof(double),
                typeof(Zoom),
                new FrameworkPropertyMetadata(1.25, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, HandleZoomValueChange));

        #endregion Zoom Value Dependency Property

        #region Zoom Value

        public double ZoomValue
        {
            get
            {
                return (double)this.GetValue(ZoomValueProperty);
            }
            set
            {
                // Clamping lives only in this CLR setter; bindings and SetValue write the property
                // directly and skip it.
                if (value > this.MaxZoomValue)
                {
                    value = this.MaxZoomValue;
                }

                if (value < this.MinZoomValue)
                {
                    value = this.MinZoomValue;
                }

                this.SetValue(ZoomValueProperty, value);
            }
        }

        private double MinZoomValue
        {
            get
            {
                if (null != this.slider)
                {
                    // Example: with a Minimum of -8 the base is 8, and the slider's low end gives
                    // 8 to the power -1, which is 0.125, the same value used before the slider
                    // exists.
                    return SliderValueToZoom(this.slider.Minimum, this.slider.Minimum);
                }

                return 0.125;
            }
        }

        private double MaxZoomValue
        {
            get
            {
                if (null != this.slider)
                {
                    // With Minimum -8 and Maximum 8 this gives 8, matching the fallback.
                    return SliderValueToZoom(this.slider.Maximum, this.slider.Minimum);
                }

                return 8;
            }
        }

        #endregion Zoom Value

        #region Zoom Event handlers
        private void ChangeZoom(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (sender == this.increaseZoomButton)
            {
                // SmallChange is added to the zoom factor itself, not to the slider position, so a
                // SmallChange of 0.1 takes 1.25 to 1.35.
                this.ZoomValue += this.slider.SmallChange;
            }
            else if (sender == this.decreaseZoomButton)
            {
                this.ZoomValue -= this.slider.SmallChange;
            }
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double sliderValue = e.NewValue;

            double zoomValue = SliderValueToZoom(sliderValue, ((Slider)sender).Minimum);

            if (this.ZoomValue != zoomValue)
            {
                this.ZoomValue = zoomValue;
            }
        }

        private void slider_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.ZoomValue = 1.25;
        }
        #endregion

        #region Private methods
        private static void HandleZoomValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Zoom zoom = d as Zoom;

            if (null == zoom)
            {
                return;
            }

            double zoomValue = (double)e.NewValue;

            if (null != zoom.displayedValue)
            {
                // "F0" rounds to a whole percent: 1.25 shows 125% and 0.333 shows 33%.
                double displayValue = zoomValue * 100.0;
                string valueString = displayValue.ToString("F0") + "%";

                zoom.displayedValue.Text = valueString;
            }

            double sliderValue = ZoomToSliderValue(zoomValue, zoom.slider.Minimum);

            if (zoom.slider.Value != sliderValue)
            {
                // Detaching the handler keeps this slider move from calling back into the
                // ZoomValue setter.
                zoom.slider.ValueChanged -= zoom.slider_ValueChanged;
                zoom.slider.Value = sliderValue;
                zoom.slider.ValueChanged += zoom.slider_ValueChanged;
            }
        }

        private static double SliderValueToZoom(double sliderValue, double minSliderValue)
        {
            // Computes (-min) to the power (sliderValue / -min); with min -8, slider 0 gives 1 and
            // slider 4 gives the square root of 8, about 2.83.
            var zoomValue = System.Math.Pow(-minSliderValue, -sliderValue/minSliderValue);

            return zoomValue;
        }

        private static double ZoomToSliderValue(double zoom, double minSliderValue)
        {
            // Inverse of SliderValueToZoom: the log base (-min) of the zoom, times (-min). With
            // min -8, zoom 2 gives 8 times one third, about 2.67.
            double sliderValue = -(System.Math.Log(zoom, -minSliderValue)) * minSliderValue;

            return sliderValue;
        }

        private void DecreaseZoomLarge(object sender, RoutedEventArgs e)
        {
            // LargeChange, like SmallChange, is applied in zoom units.
            this.ZoomValue -= this.slider.LargeChange;
        }

        private void IncreaseZoomLarge(object sender, RoutedEventArgs e)
        {
            this.ZoomValue += this.slider.LargeChange;
        }
        #endregion
    }
}
