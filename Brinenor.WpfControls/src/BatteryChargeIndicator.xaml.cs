using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// Interaction logic for BatteryChargeIndicator.xaml
    /// </summary>
    public partial class BatteryChargeIndicator : UserControl
    {
        #region Properties

        [System.ComponentModel.Category("BatteryChargeIndicator")]
        [System.ComponentModel.DisplayName("Charge Indicator Fill")]
        public Brush ChargeIndicatorFill
        {
            get 
            {
                return w_chargeIndicator.Fill;
            }
            set
            {
                // The outline shares the fill brush so the shape looks solid; the getter reports
                // only Fill.
                w_chargeIndicator.Fill = value;
                w_chargeIndicator.Stroke = value;
            }
        }

        [System.ComponentModel.Category("BatteryChargeIndicator")]
        [System.ComponentModel.DisplayName("IsCharging")]
        public bool IsCharging
        {
            get
            {
                // The constructor sets Hidden rather than Collapsed, so IsCharging starts false
                // but the polygon still takes layout space until it is set.
                return w_chargeIndicator.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                w_chargeIndicator.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        [System.ComponentModel.Category("BatteryChargeIndicator")]
        public double Value
        {
            get { return Charge.Value; }
            set
            {
                // UpdateProgressBar may shift or ignore the value, so the label shows Charge.Value
                // and not the raw input. For example, 150 shows as 50%. The zero test uses the raw
                // value.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(new Action(() => this.Value = value));
                    return;
                }
                UpdateProgressBar(value);
                if (value == 0)
                {
                    RedCross.Visibility = System.Windows.Visibility.Visible;
                    PercentageIndicator.Content = String.Empty;
                }
                else
                {
                    PercentageIndicator.Content = String.Format("{0}%", Charge.Value);
                    RedCross.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }
        private double m_cautionLevel = 25;
        public double CautionLevel
        {
            get { return m_cautionLevel; }
            set
            {
                m_cautionLevel = value;
                UpdateChargeIndicator();
            }
        }

        private ProgressBarDelegate UpdateProgressBarCallback;

        #endregion

        #region Constructor
        public BatteryChargeIndicator()
        {
            InitializeComponent();

            w_chargeIndicator.Visibility = System.Windows.Visibility.Hidden;

            this.UpdateProgressBarCallback = new ProgressBarDelegate(UpdateProgressBar);
            this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(Handler_IsEnabledChanged);
        }

        ~BatteryChargeIndicator()
        {
            this.IsEnabledChanged -= new System.Windows.DependencyPropertyChangedEventHandler(Handler_IsEnabledChanged);
        }

        void Handler_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled)
                this.PercentageIndicator.Visibility = Visibility.Visible;
            else
                this.PercentageIndicator.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Compares the current value to the caution value and dependent on that, changes the colour of the indicator.
        /// </summary>
        private void UpdateChargeIndicator()
        {
            // A charge equal to the caution level also counts as low.
            if (Charge.Value <= m_cautionLevel)
                Charge.Foreground = System.Windows.Media.Brushes.Red;
            else
                Charge.Foreground = System.Windows.Media.Brushes.Green;
        }

        /// <summary>
        /// Eventhandler to update the progressbar. If the call is not created on the same thread as our
        /// base window, it is invoked on the dispatcher. Sometimes the percentage passed in has been more then
        /// 100%. In this case we `ll change the look of the progressbar.
        /// </summary>
        /// <param name="percentage"></param>
        private void UpdateProgressBar(double percentage)
        {
            // Calls from other threads are marshalled synchronously onto the control's dispatcher
            // through the same method.
            if (!this.Dispatcher.CheckAccess())
                this.Dispatcher.Invoke(this.UpdateProgressBarCallback, percentage);
            else
            {
                // Never go below 0, but the signal for the change of power source can also be negative, therefore the check on 0.
                if (percentage < 0)
                    return;

                // Values above 100 carry an offset of 100; 201 is handled separately.
                if (percentage > 100)
                {                    
                    // 201 dims the control and leaves the bar unchanged. Values from 101 to 200
                    // drop by 100, so 175 shows as 75. Values above 201 pass through unchanged.
                    if (percentage == 201)
                    {
                        this.Opacity = 0.5;
                        return;
                    }
                    else
                    {
                        if(percentage > 100 && percentage < 201)
                            percentage -= 100;
                    }
                }                

                // Restores full opacity after an earlier 201.
                this.Opacity = 1;

                Charge.Value = percentage;
                UpdateChargeIndicator();
            }
        }
        #endregion

        #region Delegates

        private delegate void ProgressBarDelegate(double percentage);
        #endregion
    }
}
