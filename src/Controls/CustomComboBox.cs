/*
 * A ListView shown as a collapsed box holding the selected item, whose template ScrollViewer is
 * moved into a separate Popup and dropped down beneath the box. OnApplyTemplate fetches the
 * template parts, syncs the sizes and builds the opening storyboard. The first SizeChanged then
 * detaches the ScrollViewer from its Grid and makes it the popup's child. Tapping the closed box
 * positions the popup in window coordinates plus the offsets, opens it, and animates the list's
 * height from 0 to its measured height. A selection change, a later tap anywhere in the window, or
 * unloading closes the popup.
 */
namespace Ellaza.Framework.Common.Controls
{
    using System;
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;

    /// <summary>
    /// 自定义ComboBox
    /// </summary>
    public partial class CustomComboBox : ListView
    {
        #region ==字段==
        /// <summary>Collapsed 状态的模板</summary>
        public static readonly DependencyProperty CollapsedTemplateProperty;
        private const string COLLAPSED_TEMPLATE_PROPERTY_NAME = "CollapsedTemplate";
        /// <summary>
        /// Seconds taken by the height animation; opacity reaches 1 after 0.08 s.
        /// </summary>
        private const double OPEN_ANIMATION_DURATION = 0.4d;
        /// <summary>下拉背景的 Brush</summary>
        public static readonly DependencyProperty PopupBackgroundProperty;
        private const string POPUP_BACKGROUND_PROPERTY_NAME = "PopupBackground";
        /// <summary>下拉列表的高度</summary>
        public static readonly DependencyProperty PopupHeightProperty;
        private const string POPUP_HEIGHT_PROPERTY_NAME = "PopupHeight";
        /// <summary>下拉列表的水平偏移量</summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty;
        /// <summary>下拉列表的垂直偏移量</summary>
        public static readonly DependencyProperty PopupVerticalOffsetProperty;
        /// <summary>下拉列表的宽度</summary>
        public static readonly DependencyProperty PopupWidthProperty;
        private const string POPUP_HORIZONTAL_OFFSET_PROPERTY_NAME = "PopupHorizontalOffset";
        private const string POPUP_VERTICAL_OFFSET_PROPERTY_NAME = "PopupVerticalOffset";
        private const string POPUP_WIDTH_PROPERTY_NAME = "PopupWidth";
        /// <summary>
        /// Shows SelectedItem while the list sits in the popup.
        /// </summary>
        private ContentPresenter m_CollapsedContentPresenter;
        /// <summary>
        /// The first Content_Tapped after opening only clears this flag, so that tap does not close
        /// the popup again.
        /// </summary>
        private bool m_IsOpening;
        /// <summary>
        /// The move into the popup happens once; later SizeChanged events do nothing.
        /// </summary>
        private bool m_ItemsMovedToPopup;
        /// <summary>
        /// Created in the constructor and never given a parent in the visual tree; its offsets are
        /// set in window coordinates when it opens.
        /// </summary>
        private readonly Popup m_Popup;
        /// <summary>
        /// The template's item host. After MoveItemsToPopup it is the popup's child and the target
        /// of both animations.
        /// </summary>
        private ScrollViewer m_RootScrollViewer;
        private Storyboard m_StbPopupOpen;
        #endregion

        /// <summary>
        /// 静态构造函数用于创造依赖对象
        /// </summary>
        static CustomComboBox()
        {
            // NaN means automatic height; the callback copies the value to the ScrollViewer once
            // the template exists.
            PopupHeightProperty = DependencyProperty.Register(
                POPUP_HEIGHT_PROPERTY_NAME,
                typeof(double),
                typeof(CustomComboBox),
                new PropertyMetadata(double.NaN, OnPopupHeightPropertyChanged));

            // The popup sits 10 units below the box's bottom edge by default.
            PopupVerticalOffsetProperty = DependencyProperty.Register(
                POPUP_VERTICAL_OFFSET_PROPERTY_NAME,
                typeof(double),
                typeof(CustomComboBox),
                new PropertyMetadata(10d));

            PopupWidthProperty = DependencyProperty.Register(
                POPUP_WIDTH_PROPERTY_NAME,
                typeof(double),
                typeof(CustomComboBox),
                new PropertyMetadata(double.NaN, OnPopupWidthPropertyChanged));

            PopupBackgroundProperty = DependencyProperty.Register(
                POPUP_BACKGROUND_PROPERTY_NAME,
                typeof(Brush),
                typeof(CustomComboBox),
                new PropertyMetadata(null));

            PopupHorizontalOffsetProperty =
                DependencyProperty.Register(
                POPUP_HORIZONTAL_OFFSET_PROPERTY_NAME,
                    typeof(double),
                    typeof(CustomComboBox),
                    new PropertyMetadata(0d));

            CollapsedTemplateProperty = DependencyProperty.Register(
                COLLAPSED_TEMPLATE_PROPERTY_NAME,
                typeof(DataTemplate),
                typeof(CustomComboBox),
                null);
        }

        public CustomComboBox()
        {
            // Makes the control pick up the default style keyed by this type instead of
            // ListView's.
            DefaultStyleKey = typeof(CustomComboBox);
            m_Popup = new Popup();
            // All four handlers are attached for the control's lifetime; only Unloaded removes the
            // window-level tap handler.
            Tapped += CustomComboBox_Tapped;
            SelectionChanged += CustomComboBox_SelectionChanged;
            SizeChanged += CustomComboBox_SizeChanged;
            Unloaded += CustomComboBox_Unloaded;
        }

        #region ==属性==
        #region -- CollapsedTemplate 获取或设置 Collapsed 状态的模板 --
        public DataTemplate CollapsedTemplate
        {
            get
            {
                return (DataTemplate)GetValue(CollapsedTemplateProperty);
            }
            set
            {
                SetValue(CollapsedTemplateProperty, value);
            }
        }
        #endregion


        /// <summary>
        /// Read straight from the popup, so it also reflects a close made by the window tap
        /// handler.
        /// </summary>
        private bool IsPopupOpen
        {
            get
            {
                return m_Popup.IsOpen;
            }
        }

        #region -- PopupBackground 获取或设置下拉背景的 Brush --
        public Brush PopupBackground
        {
            get
            {
                return (Brush)GetValue(PopupBackgroundProperty);
            }
            set
            {
                SetValue(PopupBackgroundProperty, value);
            }
        }
        #endregion

        #region -- PopupHeight 获取或设置 下拉列表的高度 --
        public double PopupHeight
        {
            get
            {
                return (double)GetValue(PopupHeightProperty);
            }
            set
            {
                SetValue(PopupHeightProperty, value);
            }
        }
        #endregion

        #region -- PopupHorizontalOffset 获取或设置下拉列表的水平偏移量 --
        public double PopupHorizontalOffset
        {
            get
            {
                return (double)GetValue(PopupHorizontalOffsetProperty);
            }
            set
            {
                SetValue(PopupHorizontalOffsetProperty, value);
            }
        }

        #endregion

        #region -- PopupVerticalOffset 获取或设置 下拉列表的垂直偏移量 --
        public double PopupVerticalOffset
        {
            get
            {
                return (double)GetValue(PopupVerticalOffsetProperty);
            }
            set
            {
                SetValue(PopupVerticalOffsetProperty, value);
            }
        }

        #endregion

        #region -- PopupWidth 获取或设置下拉列表的宽度 --
        public double PopupWidth
        {
            get
            {
                return (double)GetValue(PopupWidthProperty);
            }
            set
            {
                SetValue(PopupWidthProperty, value);
            }
        }
        #endregion
        #endregion

        #region ==私有成员函数==
        private static void OnPopupHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var customComboBox = (CustomComboBox)d;
            customComboBox.OnPopupHeightPropertyChanged();
        }

        private static void OnPopupWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var customComboBox = (CustomComboBox)d;
            customComboBox.OnPopupWidthPropertyChanged();
        }
        /// <summary>
        /// Before OnApplyTemplate the ScrollViewer is missing; OnApplyTemplate calls both size
        /// handlers again to catch up.
        /// </summary>
        private void OnPopupHeightPropertyChanged()
        {
            if (m_RootScrollViewer == null)
            {
                return;
            }

            m_RootScrollViewer.Height = PopupHeight;
        }
        private void OnPopupWidthPropertyChanged()
        {
            if (m_RootScrollViewer == null)
            {
                return;
            }

            m_RootScrollViewer.Width = PopupWidth;
        }

        private void OnSelectionChanged()
        {
            // Selection made before the template is applied is shown when OnApplyTemplate calls
            // this.
            if (m_CollapsedContentPresenter == null)
            {
                return;
            }

            m_CollapsedContentPresenter.Content = SelectedItem;
            // The collapsed area is hidden entirely while nothing is selected.
            m_CollapsedContentPresenter.Visibility = SelectedItem == null ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion

        #region ==事件处理函数==
        private void Content_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (m_IsOpening)
            {
                m_IsOpening = false;
                return;
            }

            // A tap while closed does nothing here.
            if (IsPopupOpen)
            {
                ToggleComboboxState(false);
            }
        }

        private void CustomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged();
            // Any selection change closes the list, including one made from code; closing while
            // already closed only repeats the removal and IsOpen = false.
            ToggleComboboxState(false);
        }

        private void CustomComboBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Raised on every resize, but MoveItemsToPopup acts only on the first call that finds
            // the ScrollViewer in its Grid.
            MoveItemsToPopup();
        }

        private void CustomComboBox_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // While open, a tap on the box is left to Content_Tapped, so the box cannot reopen
            // over itself.
            if (IsPopupOpen)
            {
                return;
            }
            // Reached only when closed, so this always opens.
            ToggleComboboxState(!IsPopupOpen);
        }

        private void CustomComboBox_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the window handler so a removed box no longer reacts to taps on the window.
            Window.Current.Content.Tapped -= Content_Tapped;
            ToggleComboboxState(false);
        }

        private void RootScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs once per opening. Children[0] is the height animation and KeyFrames[1] its end
            // at 0.4 s; the measured height becomes that end value. Example: a list measuring 240
            // is set to 0 and animates from 0 to 240 in 0.4 s, while its opacity goes from 0 to 1
            // in 0.08 s.
            m_RootScrollViewer.SizeChanged -= RootScrollViewer_SizeChanged;
            ((DoubleAnimationUsingKeyFrames)m_StbPopupOpen.Children[0]).KeyFrames[1].Value = m_RootScrollViewer.ActualHeight;
            m_RootScrollViewer.Height = 0d;
            m_StbPopupOpen.Begin();
        }

        private void StbPopupOpen_Completed(object sender, object e)
        {
            // Stopping releases the held end values; back to automatic height, so later content
            // changes resize the list instead of staying at the animated value.
            m_StbPopupOpen.Stop();
            m_RootScrollViewer.Height = double.NaN;
        }
        #endregion

        #region ==模板==
        protected override void OnApplyTemplate()
        {
            // Template parts come first; the next three calls replay values whose change handlers
            // returned early without them.
            base.OnApplyTemplate();
            m_CollapsedContentPresenter = (ContentPresenter)GetTemplateChild("collapsedContentPresenter");
            m_RootScrollViewer = (ScrollViewer)GetTemplateChild("ScrollViewer");

            OnSelectionChanged();
            OnPopupWidthPropertyChanged();
            OnPopupHeightPropertyChanged();
            // Built after the lookup because both animations target m_RootScrollViewer; a new
            // template gets a new storyboard.
            CreatePopupOpenStoryboard();
        }
        #endregion


        #region ==动画==
        private void CreatePopupOpenStoryboard()
        {
            m_StbPopupOpen = new Storyboard();

            // Height is a layout property, so its animation runs only with
            // EnableDependentAnimation set.
            var animationUsingKeyFrames = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true };
            m_StbPopupOpen.Children.Add(animationUsingKeyFrames);
            Storyboard.SetTargetProperty(animationUsingKeyFrames, "(FrameworkElement.Height)");
            Storyboard.SetTarget(animationUsingKeyFrames, m_RootScrollViewer); //每个属性的动画一定要分开写，不然目标属性无法获取

            // Both height keyframes hold 0 here; the second one's Value is replaced with the
            // measured height each time the popup opens.
            animationUsingKeyFrames.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0)), Value = 0 });
            animationUsingKeyFrames.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(OPEN_ANIMATION_DURATION)),
                Value = 0,
                EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut }
            });

            // A separate animation object for opacity, because each one has a single target
            // property.
            animationUsingKeyFrames = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true };
            m_StbPopupOpen.Children.Add(animationUsingKeyFrames);
            Storyboard.SetTargetProperty(animationUsingKeyFrames, "(UIElement.Opacity)");
            Storyboard.SetTarget(animationUsingKeyFrames, m_RootScrollViewer);
            animationUsingKeyFrames.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0)), Value = 0 });
            animationUsingKeyFrames.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.08)), Value = 1 });

            // Completed stops the storyboard and hands height back to layout.
            m_StbPopupOpen.Completed += StbPopupOpen_Completed;
        }
        #endregion

        #region ==方法==
        /// <summary>
        /// Opens the popup below the box, moved by PopupHorizontalOffset and PopupVerticalOffset, or
        /// closes it. While open, a tap anywhere in the window closes it.
        /// </summary>
        private void ToggleComboboxState(bool isOpen)
        {
            if (isOpen)
            {
                // The box's top-left corner in window content coordinates. Example: a box at (100,
                // 50) with ActualHeight 32 and the default offsets opens the popup at (100, 92).
                Point position = TransformToVisual(Window.Current.Content).TransformPoint(new Point(0, 0));
                m_Popup.HorizontalOffset = position.X + PopupHorizontalOffset;
                m_Popup.VerticalOffset = position.Y + ActualHeight + PopupVerticalOffset;
                // Set before the window handler is attached, so the first window tap after opening
                // only clears the flag.
                m_IsOpening = true;
                Window.Current.Content.Tapped += Content_Tapped;
                // The open storyboard starts once the popup has laid out the scroll viewer.
                m_RootScrollViewer.SizeChanged += RootScrollViewer_SizeChanged;
                m_Popup.IsOpen = true;
            }
            else
            {
                // Removing the handler unconditionally is harmless when it is not attached.
                Window.Current.Content.Tapped -= Content_Tapped;
                m_Popup.IsOpen = false;
            }
        }

        private void MoveItemsToPopup()
        {
            // Needs the template applied and the ScrollViewer still in its template parent. That
            // parent is cast to Grid, so the template must place the ScrollViewer directly inside
            // a Grid.
            if (m_RootScrollViewer != null && m_RootScrollViewer.Parent != null && !m_ItemsMovedToPopup)
            {
                var grid = (Grid)m_RootScrollViewer.Parent;
                if (grid.Children.Contains(m_RootScrollViewer))
                {
                    // The ScrollViewer has to leave the Grid before it can become the popup's
                    // child, since an element has only one parent.
                    grid.Children.Remove(m_RootScrollViewer);
                    m_Popup.Child = m_RootScrollViewer;
                    m_ItemsMovedToPopup = true;
                }
            }
        }
        #endregion
    }
}
