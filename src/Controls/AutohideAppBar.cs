/*
 * Extends AppBar so the bar can be pinned open and closed automatically when a linked Frame
 * navigates. When AlwaysVisible becomes true, the bar finds its owning Page, then sets IsSticky
 * and IsOpen. When AssociatedFrame is set, the bar moves its Navigating handler to the new frame,
 * and that handler closes the bar unless KeepOpen is true. The owning Page is found by searching
 * the pages under the window content, which is taken as a Frame, and is cached in m_ParentPage.
 * Its Unloaded event also closes the bar.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Ellaza.Framework.Common.Helpers;

namespace Ellaza.Framework.Common.Controls
{
    /// <summary>
    /// 下沉式的AppBar控件
    /// 可通过 AlwaysVisible 控制是否一直显示
    /// 可通过 AssociatedFrame 控制页面切换时是否隐藏
    /// 可通过KeepOpen控制当打开了AppBar时，Frame发生页面切换是否保持AppBar的显示状态
    /// 引用方式：
    /// Xmlns:control="using:Ellaza.Framework.Common.Controls"
    ///  <Page.BottomAppBar>
    ///    <control:AutohideAppBar AssociatedFrame="{x:Bind frameRoot}">
    ///        <control:AutohideAppBar.Content>
    ///            <ScrollViewer x:Name="stackDock" HorizontalScrollMode="Enabled" HorizontalScrollBarVisibility="Auto">
    ///                <StackPanel Orientation="Horizontal" Height="80" x:Name="lstApps" Background="{x:Bind BackColor}"/>
    ///            </ScrollViewer>
    ///        </control:AutohideAppBar.Content>
    ///        <control:AutohideAppBar.ContentTemplate>
    ///            <DataTemplate x:DataType="c:BassModel">
    ///                <Grid Width="82" Height="68" Margin="2">
    ///                    <Grid.RowDefinitions>
    ///                        <RowDefinition Height="*"/>
    ///                        <RowDefinition Height="20"/>
    ///                    </Grid.RowDefinitions>
    ///                    <Image Source="{x:Bind Cover}" Grid.RowSpan="2"
    ///                            Width="80" Height="50"
    ///                            Margin="1" Stretch="UniformToFill"  
    ///                            PointerPressed="Image_PointerPressed"/>
    ///                    <Rectangle Grid.RowSpan="2"
    ///                            Width="80" Height="50"
    ///                            Margin="1" Fill="{x:Bind BackColor}"
    ///                            Opacity="0.5"
    ///                            IsHitTestVisible="False"
    ///                            Visibility="{x:Bind CoverVisible}"/>
    ///                    <TextBlock Grid.Row="1"
    ///                                    HorizontalAlignment="Center" VerticalAlignment="Center" TextAlignment="Center"
    ///                                    TextTrimming="WordEllipsis"
    ///                                    Text="{x:Bind Title, Mode=OneTime}"
    ///                                    Foreground="#fff" Margin="0,2,0,0"
    ///                                    FontSize="11"/>
    ///                    <FontIcon Grid.RowSpan="2"
    ///                        Visibility="{x:Bind CoverVisible}"
    ///                        Foreground="#fff"
    ///                        IsHitTestVisible="False"
    ///                        Width="20" Height="20"
    ///                        Glyph="&#xEBE3;"
    ///                              HorizontalAlignment="Center" VerticalAlignment="Center"/>
    ///                </Grid>
    ///            </DataTemplate>
    ///        </control:AutohideAppBar.ContentTemplate>
    ///    </control:AutohideAppBar>
    ///</Page.BottomAppBar>
    /// </summary>
    public class AutohideAppBar : AppBar
    {
        #region Fields

        /// <summary>
        /// Defaults to false. The instance handler acts only on true, so setting the property back
        /// to false leaves IsSticky and IsOpen as they are.
        /// </summary>
        private static readonly DependencyProperty m_AlwaysVisibleProperty = DependencyProperty.Register(ALWAYS_VISIBLE_PROPERTY_NAME, typeof(bool), typeof(AutohideAppBar), new PropertyMetadata(false, new PropertyChangedCallback(OnAlwaysVisiblePropertyChanged)));
        /// <summary>
        /// Defaults to null. Its callback removes the Navigating handler from the old frame, and
        /// the instance method then adds it to the new one.
        /// </summary>
        private static readonly DependencyProperty m_AssociatedFrameProperty = DependencyProperty.Register(ASSOCIATED_FRAME_PROPERTY_NAME, typeof(Frame), typeof(AutohideAppBar), new PropertyMetadata(null, new PropertyChangedCallback(OnAssociatedFramePropertyChanged)));
        /// <summary>
        /// Has no change callback. AssociatedFrame_Navigating reads it at each navigation, so a
        /// change applies from the next navigation on.
        /// </summary>
        private static readonly DependencyProperty m_KeepOpenProperty = DependencyProperty.Register(KEEP_OPEN_PROPERTY_NAME, typeof(bool), typeof(AutohideAppBar), new PropertyMetadata(false));

        /// <summary>
        /// The owning page, set once by GetParentPage and never cleared. Later calls to
        /// GetParentPage return early while it is set.
        /// </summary>
        private Page m_ParentPage;

        /// <summary>
        /// Names under which the three properties are registered. Because they are constants, the
        /// static field initializers above can use them even though they are declared later.
        /// </summary>
        private const string ALWAYS_VISIBLE_PROPERTY_NAME = "AlwaysVisible";
        private const string ASSOCIATED_FRAME_PROPERTY_NAME = "AssociatedFrame";
        private const string KEEP_OPEN_PROPERTY_NAME = "KeepOpen";

        #endregion Fields

        #region Properties

        /// <summary>
        /// Registered identifier for AlwaysVisible, used by bindings and by GetValue/SetValue.
        /// </summary>
        public static DependencyProperty AlwaysVisibleProperty
        {
            get
            {
                return m_AlwaysVisibleProperty;
            }
        }

        /// <summary>
        /// 设置此参数将会关联到特定的Frame页面中
        /// 当Frame页面发生切换时关闭该AppBar
        /// </summary>
        public static DependencyProperty AssociatedFrameProperty
        {
            get
            {
                return m_AssociatedFrameProperty;
            }
        }

        /// <summary>
        /// 当Frame发生切换时，如果设置了一直显示，那么会保持关闭状态
        /// 可通过该参数控制是否保持打开状态
        /// </summary>
        public static DependencyProperty KeepOpenProperty
        {
            get
            {
                return m_KeepOpenProperty;
            }
        }

        /// <summary>
        /// 一直显示AppBar
        /// </summary>
        public bool AlwaysVisible
        {
            get { return (bool)GetValue(m_AlwaysVisibleProperty); }
            set { SetValue(m_AlwaysVisibleProperty, value); }
        }

        /// <summary>
        /// 设置此参数将会关联到特定的Frame页面中
        /// 当Frame页面发生切换时关闭该AppBar
        /// </summary>
        public Frame AssociatedFrame
        {
            get { return (Frame)GetValue(m_AssociatedFrameProperty); }
            set { SetValue(m_AssociatedFrameProperty, value); }
        }

        /// <summary>
        /// 当Frame发生切换时，如果设置了一直显示，那么会保持关闭状态
        /// 可通过该参数控制是否保持打开状态
        /// </summary>
        public bool KeepOpen
        {
            get { return (bool)GetValue(m_KeepOpenProperty); }
            set { SetValue(m_KeepOpenProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The property was registered with AutohideAppBar as owner, so the cast matches the
        /// instance whose value changed.
        /// </summary>
        private static void OnAlwaysVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutohideAppBar appBar = (AutohideAppBar)d;
            appBar.OnAlwaysVisiblePropertyChanged();
        }

        /// <summary>
        /// The instance method only sees the new value, so the old frame is unhooked here. Example:
        /// switching from frame A to frame B removes the handler from A here, and
        /// OnAssociatedFramePropertyChanged then adds it to B.
        /// </summary>
        private static void OnAssociatedFramePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutohideAppBar appBar = (AutohideAppBar)d;
            Frame oldFrame = e.OldValue as Frame;
            if (oldFrame != null)
            {
                oldFrame.Navigating -= appBar.AssociatedFrame_Navigating;
            }
            appBar.OnAssociatedFramePropertyChanged();
        }

        /// <summary>
        /// GetParentPage runs before the bar is forced open, so the page's Unloaded handler is
        /// attached and can close the bar when the page leaves the tree.
        /// </summary>
        private void OnAlwaysVisiblePropertyChanged()
        {
            if (AlwaysVisible)
            {
                this.GetParentPage();
                this.IsSticky = true;
                this.IsOpen = true;
            }
        }

        /// <summary>
        /// A null frame is ignored. The frame that was set earlier has been unhooked by the static
        /// callback, so only the current frame closes the bar.
        /// </summary>
        private void OnAssociatedFramePropertyChanged()
        {
            if (this.AssociatedFrame == null)
            {
                return;
            }
            // The property callback runs only when the value differs, so assigning the same frame
            // again does not add a second handler.
            this.AssociatedFrame.Navigating += this.AssociatedFrame_Navigating;
        }

        /// <summary>
        /// Runs before each navigation of the linked frame. It only closes the bar and never
        /// cancels the navigation.
        /// </summary>
        private void AssociatedFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (this.KeepOpen)
                return;
            this.IsOpen = false;
        }

        private void ParentPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Closes the bar when the owning page leaves the visual tree.
        /// </summary>
        private void ParentPage_Unloaded(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }

        /// <summary>
        /// Once the template is applied, the owning page is looked up, so that unloading the page
        /// closes the bar even if AlwaysVisible is never set.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.GetParentPage();
        }

        /// <summary>
        /// Takes the first page whose top or bottom app bar is this instance. Removing each handler
        /// before adding it keeps one subscription per event. If no page matches, m_ParentPage
        /// stays null and the next call searches again.
        /// </summary>
        private void GetParentPage()
        {
            if (this.m_ParentPage != null)
                return;
            var pageList = Helpers.VisualTreeHelperHelper.GetVisualDescendents<Page>((Frame)Window.Current.Content, false);
            foreach (var page in pageList)
            {
                if (object.Equals(page.TopAppBar, this) || object.Equals(page.BottomAppBar, this))
                {
                    this.m_ParentPage = page;
                    this.m_ParentPage.Loaded -= this.ParentPage_Loaded;
                    this.m_ParentPage.Loaded += this.ParentPage_Loaded;
                    this.m_ParentPage.Unloaded -= this.ParentPage_Unloaded;
                    this.m_ParentPage.Unloaded += this.ParentPage_Unloaded;
                    break;
                }
            }
        }

        #endregion Methods
    }
}
