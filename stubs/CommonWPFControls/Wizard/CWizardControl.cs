// Replaces part of the maker's CommonWPFControls library: the frame of a wizard, showing the
// current page with Back, Next (Finish on the last page) and Cancel.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXRIRIO.CommonWPFControls.Wizard
{
    /// <summary>
    /// How the content comes in on a page change.
    /// </summary>
    public enum AnimationType
    {
        None,
        Fade,
        Slide
    }

    public class CWizardControl : UserControl
    {
        #region Members

        private CWizardBasePage m_currentPage;
        private double m_fDirection = 1;
        private Image m_ctrlLogo = new Image() { Width = 48, Height = 48, Margin = new Thickness(0, 0, 10, 0) };
        private TextBlock m_ctrlTitle = new TextBlock() { FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        private TextBlock m_ctrlTitleDesc = new TextBlock() { TextWrapping = TextWrapping.Wrap };
        private TextBlock m_ctrlPageText = new TextBlock() { Margin = new Thickness(10, 0, 0, 0) };
        private TextBlock m_ctrlBottomText = new TextBlock() { TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
        private ContentControl m_ctrlContent = new ContentControl() { Margin = new Thickness(10) };
        private TranslateTransform m_contentTransform = new TranslateTransform();
        private Button m_ctrlBackButton = new Button() { Content = "< Back", MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
        private Button m_ctrlNextButton = new Button() { MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
        private Button m_ctrlCancelButton = new Button() { Content = "Cancel", MinWidth = 75, Margin = new Thickness(12, 0, 0, 0) };

        #endregion

        #region Events

        public event EventHandler finishedEvent;
        public event EventHandler cancelEvent;
        public event EventHandler previewMoveNextEvent;
        public event EventHandler previewMovePrevEvent;

        private void raise(EventHandler a_event)
        {
            if (a_event != null)
                a_event(this, EventArgs.Empty);
        }

        #endregion

        #region Construction

        public CWizardControl()
        {
            StackPanel titles = new StackPanel();
            titles.Children.Add(m_ctrlTitle);
            titles.Children.Add(m_ctrlTitleDesc);
            DockPanel header = new DockPanel() { Margin = new Thickness(10) };
            DockPanel.SetDock(m_ctrlLogo, Dock.Left);
            DockPanel.SetDock(m_ctrlPageText, Dock.Right);
            header.Children.Add(m_ctrlLogo);
            header.Children.Add(m_ctrlPageText);
            header.Children.Add(titles);

            StackPanel buttons = new StackPanel() { Orientation = Orientation.Horizontal };
            buttons.Children.Add(m_ctrlBackButton);
            buttons.Children.Add(m_ctrlNextButton);
            buttons.Children.Add(m_ctrlCancelButton);
            DockPanel footer = new DockPanel() { Margin = new Thickness(10) };
            DockPanel.SetDock(buttons, Dock.Right);
            footer.Children.Add(buttons);
            footer.Children.Add(m_ctrlBottomText);

            Border headerBorder = new Border() { Child = header, Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0, 0, 0, 1) };
            DockPanel root = new DockPanel();
            DockPanel.SetDock(headerBorder, Dock.Top);
            DockPanel.SetDock(footer, Dock.Bottom);
            root.Children.Add(headerBorder);
            root.Children.Add(footer);
            root.Children.Add(new Border() { Child = m_ctrlContent, ClipToBounds = true });
            Content = root;

            m_ctrlContent.RenderTransform = m_contentTransform;
            m_ctrlBackButton.Click += delegate { movePrev(); };
            m_ctrlNextButton.Click += delegate { moveNext(); };
            m_ctrlCancelButton.Click += delegate { raise(cancelEvent); };
            updateView();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Played on each page change in the way animationType says.
        /// </summary>
        public DoubleAnimation animationPrototype { get; set; }

        public AnimationType animationType { get; set; } = AnimationType.Slide;

        /// <summary>
        /// Setting it raises leavePageEvent on the old page and enterPageEvent on the new one.
        /// </summary>
        public CWizardBasePage currentPage
        {
            get { return m_currentPage; }
            set
            {
                CWizardBasePage oldPage = m_currentPage;
                if (oldPage != null)
                    oldPage.PropertyChanged -= page_PropertyChanged;
                if (oldPage is CWizardPage)
                    ((CWizardPage)oldPage).onLeavePage();

                m_currentPage = value;
                if (value != null)
                    value.PropertyChanged += page_PropertyChanged;
                updateView();
                playAnimation();
                m_fDirection = 1;
                if (value is CWizardPage)
                    ((CWizardPage)value).onEnterPage();
            }
        }

        #endregion

        #region Moving

        /// <summary>
        /// Only while allowMoveNext: the page may still change its next page in
        /// leavePagePreviewEvent; without one the wizard is finished.
        /// </summary>
        public void moveNext()
        {
            if (m_currentPage == null || !m_currentPage.allowMoveNext)
                return;
            if (m_currentPage is CWizardPage)
                ((CWizardPage)m_currentPage).onLeavePagePreview();
            if (m_currentPage.nextPage == null)
            {
                raise(finishedEvent);
                return;
            }
            raise(previewMoveNextEvent);
            currentPage = m_currentPage.nextPage;
        }

        private void movePrev()
        {
            if (m_currentPage == null || !m_currentPage.allowMovePrev || m_currentPage.prevPage == null)
                return;
            raise(previewMovePrevEvent);
            m_fDirection = -1;
            currentPage = m_currentPage.prevPage;
        }

        #endregion

        #region View

        private void page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            updateView();
        }

        private void updateView()
        {
            CWizardPage page = m_currentPage as CWizardPage;
            m_ctrlContent.Content = page == null ? null : page.innerContent;
            m_ctrlLogo.Source = page == null ? null : page.logoImageSource;
            m_ctrlTitle.Text = page == null ? "" : page.title;
            m_ctrlTitleDesc.Text = page == null ? "" : page.titleDesc;
            m_ctrlPageText.Text = page == null ? "" : page.pageText;
            m_ctrlBottomText.Text = page == null ? "" : page.bottomText;
            m_ctrlBackButton.IsEnabled = m_currentPage != null && m_currentPage.allowMovePrev && m_currentPage.prevPage != null;
            m_ctrlNextButton.IsEnabled = m_currentPage != null && m_currentPage.allowMoveNext;
            m_ctrlNextButton.Content = m_currentPage != null && m_currentPage.nextPage == null ? "Finish" : "Next >";
        }

        private void playAnimation()
        {
            if (animationPrototype == null || animationType == AnimationType.None)
                return;
            DoubleAnimation animation = animationPrototype.Clone();
            if (animationType == AnimationType.Fade)
            {
                animation.From = 0;
                animation.To = 1;
                m_ctrlContent.BeginAnimation(OpacityProperty, animation);
            }
            else
            {
                animation.From = m_fDirection * Math.Max(ActualWidth, 100);
                animation.To = 0;
                m_contentTransform.BeginAnimation(TranslateTransform.XProperty, animation);
            }
        }

        #endregion
    }
}
