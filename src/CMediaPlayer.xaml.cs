/*
 * A small playback control for one media source: openFile sets the source and starts playing, the
 * play and pause buttons drive the media element, and a slider both follows and seeks the position
 * in seconds. While the control is loaded, a dispatcher timer copies the position into the slider
 * every 250 ms. The m_bInTimerTick flag tells those updates apart from user drags, which pause and
 * seek. The state property shows either the play or the pause button, and a media failure replaces
 * the picture with the error text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;

namespace IXRIRIO.TWizard
{
    /// <summary>
    /// Interaktionslogik für CMediaPlayer.xaml
    /// </summary>
    public partial class CMediaPlayer : UserControl
    {
        private enum TState
        {
            Playing,
            Paused
        }

        /// <summary>
        /// The setter swaps the visibility of the play and pause buttons, but only on an actual
        /// change. Since m_state starts as Paused, a first assignment of Paused leaves the buttons
        /// as the markup set them.
        /// </summary>
        private TState state
        {
            get { return m_state; }
            set
            {
                if (m_state != value)
                {
                    m_state = value;
                    if(m_state == TState.Paused)
                    {
                        m_ctrlPlayButton.Visibility = System.Windows.Visibility.Visible;
                        m_ctrlPauseButton.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        m_ctrlPlayButton.Visibility = System.Windows.Visibility.Hidden;
                        m_ctrlPauseButton.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }
        private TState m_state = TState.Paused;

        private DispatcherTimer m_timer;

        public CMediaPlayer()
        {
            InitializeComponent();

            // Updates the slider from the playback position every 250 ms, only while the player is
            // loaded: the constructor starts the timer, so it is stopped until the player is in the
            // visual tree, and again whenever the player leaves it.
            m_timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 250), DispatcherPriority.Normal, timer_tick, this.Dispatcher);
            m_timer.Stop();
            Loaded += delegate { m_timer.Start(); };
            Unloaded += delegate { m_timer.Stop(); };
        }

        private void timer_tick(object sender, System.EventArgs a_args)
        {
            m_bInTimerTick = true;
            
            // The flag around this assignment stops the slider's ValueChanged handler from
            // treating the timer's update as a user seek, which would pause playback on every
            // tick.
            m_ctrlSlider.Value = m_ctrlMediaElement.Position.TotalSeconds;
            
            m_bInTimerTick = false;
        }

        public void openFile(string a_strFilename)
        {
            m_ctrlMediaElement.Source = new Uri(a_strFilename, System.UriKind.Absolute);
            m_ctrlMediaElement.Play(); //play to load everything
            state = TState.Playing;
        }

        private void m_ctrlMediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            state = TState.Paused;
            m_ctrlMediaElement.Visibility = Visibility.Hidden;
            m_ctrlErrorText.Text = e.ErrorException.Message;
            m_ctrlErrorText.Visibility = Visibility.Visible;
            m_ctrlPlayButton.Opacity = 0.5;
            m_ctrlSlider.IsEnabled = false;
        }

        private void m_ctrlMediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            // The slider range is the media length in seconds, so slider values map directly onto
            // positions; for example, a 90 s clip gives a Maximum of 90.
            m_ctrlSlider.Maximum = m_ctrlMediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            m_ctrlSlider.Value = 0;
        }

        private void m_ctrlSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Any other change comes from the user: playback is paused and the media jumps to the
            // slider's value in seconds.
            if (m_bInTimerTick)
                return;
            m_ctrlMediaElement.Pause();
            state = TState.Paused;
            m_ctrlMediaElement.Position = System.TimeSpan.FromSeconds(m_ctrlSlider.Value);
        }

        private void m_ctrlPauseButton_Click(object sender, RoutedEventArgs e)
        {
            m_ctrlMediaElement.Pause();
            state = TState.Paused;
        }

        private void m_ctrlPlayButton_Click(object sender, RoutedEventArgs e)
        {
            // Playing again after the end restarts from zero. Before the media is opened, or
            // after it failed, the duration has no time span.
            if (m_ctrlMediaElement.NaturalDuration.HasTimeSpan && m_ctrlMediaElement.Position == m_ctrlMediaElement.NaturalDuration.TimeSpan)
                m_ctrlMediaElement.Position = new TimeSpan(0,0,0);
            m_ctrlMediaElement.Play();
            state = TState.Playing;
        }

        private void m_ctrlMediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Shows the play button again at the end. The position stays at the end, which the
            // play handler detects so it can restart from zero.
            state = TState.Paused;
        }

        /// <summary>
        /// True only during timer_tick. The timer runs on this control's dispatcher, so the flag is
        /// read on the same thread as the slider events.
        /// </summary>
        private bool m_bInTimerTick;
    }
}
