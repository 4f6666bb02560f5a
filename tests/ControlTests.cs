/*
 * Tests the framework's controls by showing each one in the window of a freshly started test app
 * and checking its template parts, visual states and events. Show starts the app, sets and
 * activates the window content, and returns the same object so calls can chain. Part finds a named
 * template child among the visual descendants. State reads the current state name of the first
 * visual state group on the control's template root. ValidatedPage counts Validate calls so the
 * validation tests can see when the page is asked to validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ellaza.Framework.Common.Behaviors;
using Ellaza.Framework.Common.Controls;
using Ellaza.Framework.Common.Controls.CtrGridViewCustomItems;
using Ellaza.Framework.Common.Enums;
using Ellaza.Framework.Common.Helpers;
using Ellaza.Framework.Common.Interfaces;
using Ellaza.Framework.Common.Validation;
using Ellaza.Framework.Common.Validation.Rules;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class ValidatedPage : Page, IValidatedPage
    {
        /// <summary>
        /// Starts at 0 and only Validate changes it.
        /// </summary>
        public int Validations;

        public void Validate()
        {
            Validations++;
        }
    }

    public class ControlTests
    {
        /// <summary>
        /// Shows the content in the window of a newly started app.
        /// </summary>
        internal static T Show<T>(T content) where T : UIElement
        {
            TestHost.Start<TestApp>();
            Window.Current.Content = content;
            // Activate follows setting Content, so the content is in a shown window before the
            // caller inspects it.
            Window.Current.Activate();
            return content;
        }

        internal static T Part<T>(DependencyObject root, string name) where T : FrameworkElement
        {
            // Takes the first descendant with the given name. First throws
            // InvalidOperationException when no part matches, which fails the calling test.
            return root.GetVisualDescendents<T>(false).First(element => element.Name == name);
        }

        private static string State(Control control)
        {
            // Assumes the template has produced a first visual child that is a FrameworkElement
            // with at least one state group. Otherwise the cast or the index throws.
            var root = (FrameworkElement)VisualTreeHelper.GetChild(control, 0);
            return VisualStateManager.GetVisualStateGroups(root)[0].CurrentState.Name;
        }

        [Fact]
        public void ProgressContainerSwitchesBetweenContentAndProgress()
        {
            var content = new TextBlock();
            var container = Show(new ProgressContainer { Content = content });
            // The progress text is the only TextBlock under grdProgress, and it starts with the
            // default label.
            TextBlock label = Part<Grid>(container, "grdProgress").GetVisualDescendents<TextBlock>(false).Single();
            Assert.Equal("Loading...", label.Text);
            container.Label = "Saving order...";
            Assert.Equal("Saving order...", label.Text);

            // While in progress, the content's presenter collapses, a search with true finds no
            // TextBlock, the progress grid shows and the ring is active.
            container.IsInProgress = true;
            Assert.Equal(Visibility.Collapsed, content.GetVisualParent<ContentPresenter>().Visibility);
            Assert.Empty(container.GetVisualDescendents<TextBlock>(true));
            Assert.Equal(Visibility.Visible, Part<Grid>(container, "grdProgress").Visibility);
            Assert.True(Part<ProgressRing>(container, "progressRing").IsActive);

            // Leaving progress shows the content presenter again and stops the ring.
            container.IsInProgress = false;
            Assert.Equal(Visibility.Visible, Part<ContentPresenter>(container, "contentPresenter").Visibility);
            Assert.False(Part<ProgressRing>(container, "progressRing").IsActive);
        }

        [Fact]
        public void RatingPresenterDrawsStarsAndRaisesRate()
        {
            var empty = new Uri("ms-appx:///empty.png");
            var full = new Uri("ms-appx:///full.png");
            var half = new Uri("ms-appx:///half.png");
            var rated = new Uri("ms-appx:///rated.png");
            var presenter = new RatingPresenter { EmptyStarUri = empty, FilledStarUri = full, HalfFilledStarUri = half, RatedFilledStarUri = rated, CanRate = true };
            var root = Show(new StackPanel());
            root.Children.Add(presenter);
            // Reads the image source URIs of image1 through image5, in order.
            Func<IEnumerable<Uri>> stars = () => Enumerable.Range(1, 5).Select(i => ((BitmapImage)Part<Image>(presenter, "image" + i).Source).UriSource);
            int rates = 0;
            presenter.Rate += (sender, e) => rates++;

            // Rating 7 draws three full stars, one half and one empty, which fits two points per
            // star (7 = 3 × 2 + 1).
            presenter.Rating = 7;
            Assert.Equal(new[] { full, full, full, half, empty }, stars());
            // With CanRate true, clicking btnRate raises Rate once.
            Host.Click(Part<Button>(presenter, "btnRate"));
            Assert.Equal(1, rates);

            // Once MyRate is set, the stars switch to the rated image, with 8 giving four of them,
            // and CanRate turns false. Lowering MaxRate to 5 fills all five, since 8 is then above
            // the maximum.
            presenter.MyRate = 8;
            Assert.Equal(new[] { rated, rated, rated, rated, empty }, stars());
            Assert.False(presenter.CanRate);
            presenter.MaxRate = 5;
            Assert.Equal(new[] { rated, rated, rated, rated, rated }, stars());

            // Negative values for both show the txtNull text and hide the first star with opacity
            // 0.
            presenter.MyRate = -1;
            presenter.Rating = -1;
            Assert.Equal(Visibility.Visible, Part<TextBlock>(presenter, "txtNull").Visibility);
            Assert.Equal("No rating yet", Part<TextBlock>(presenter, "txtNull").Text);
            Assert.Equal(0, Part<Image>(presenter, "image1").Opacity);
        }

        [Fact]
        public void LabeledTextBoxShowsItsLabelOnlyWhileEmptyAndUnfocused()
        {
            var box = new LabeledTextBox { Label = "User name" };
            var other = new TextBox();
            Show(new StackPanel { Children = { box, other } });
            TextBlock label = Part<TextBlock>(box, "txbLabel");
            Assert.Equal(Visibility.Visible, label.Visibility);
            Assert.Equal("User name", label.Text);

            // Focus hides the label. Typed text keeps it hidden after focus moves away, and
            // clearing the text while unfocused shows it again with the same text.
            box.Focus(FocusState.Programmatic);
            Assert.Equal(Visibility.Collapsed, label.Visibility);
            box.Text = "a";
            other.Focus(FocusState.Programmatic);
            Assert.Equal(Visibility.Collapsed, label.Visibility);
            box.Text = "";
            Assert.Equal(Visibility.Visible, label.Visibility);
            Assert.Equal("User name", label.Text);

            // With HideLabelOnFocus false, focus alone no longer hides the label.
            box.HideLabelOnFocus = false;
            box.Focus(FocusState.Programmatic);
            Assert.Equal(Visibility.Visible, label.Visibility);
        }

        [Fact]
        public void LabeledPasswordBoxTakesThePasswordAndHidesItsLabel()
        {
            var box = new LabeledPasswordBox { Label = "Password" };
            var other = new TextBox();
            Show(new StackPanel { Children = { box, other } });
            TextBlock label = Part<TextBlock>(box, "txbLabel");
            Assert.Equal("Password", label.Text);
            // The inner PasswordBox is the only one in the template and takes focus and input
            // directly.
            PasswordBox input = box.GetVisualDescendents<PasswordBox>(false).Single();

            input.Focus(FocusState.Programmatic);
            Assert.Equal(Visibility.Collapsed, label.Visibility);
            other.Focus(FocusState.Programmatic);
            Assert.Equal(Visibility.Visible, label.Visibility);

            // A password typed into the inner box reaches box.Password and keeps the label hidden
            // while the box is unfocused.
            input.Password = "secret";
            Assert.Equal("secret", box.Password);
            Assert.Equal(Visibility.Collapsed, label.Visibility);
        }

        [Fact]
        public void ValidationControlValidatesWhatIsTyped()
        {
            var textBox = new TextBox();
            // The TextBox is both the content and the trigger, so changes to its Text property run
            // the rule that fails on an empty value.
            var control = new ValidationControl { Content = textBox, TriggerControl = textBox, TriggerPropertyName = "Text", ValidationRule = new EmptyValueValidationRule { ValidationMessage = "Required." } };
            var page = Show(new ValidatedPage { Content = new StackPanel { Children = { control } } });

            // When shown empty the control is invalid, shows Required. and is in the Invalid
            // state. The page's Validate ran once and AreChildControlsValid agrees.
            Assert.False(control.IsValid);
            Assert.Equal("Required.", Part<TextBlock>(control, "ValidationMessage").Text);
            Assert.Equal("Invalid", State(control));
            Assert.Equal(1, page.Validations);
            Assert.False(page.AreChildControlsValid());

            // Typing a makes the control valid, clears the message, moves it to Valid and calls
            // Validate a second time.
            textBox.Text = "a";
            Assert.True(control.IsValid);
            Assert.Equal("", Part<TextBlock>(control, "ValidationMessage").Text);
            Assert.Equal("Valid", State(control));
            Assert.Equal(2, page.Validations);
            Assert.True(page.AreChildControlsValid());

            // A Validating handler that sets Handled overrides the rule, so the non-empty b is
            // still invalid and carries the handler's message.
            control.Validating += (sender, e) => { e.Handled = true; e.IsValid = false; e.ValidationMessage = "Taken."; };
            textBox.Text = "b";
            Assert.False(control.IsValid);
            Assert.Equal("Taken.", control.ValidationMessage);

            // OmitValidation makes the control valid even though the handler would fail it.
            control.OmitValidation = true;
            Assert.True(control.IsValid);
        }

        [Fact]
        public void InitialModesHoldBackTheFirstCheck()
        {
            var onFocusBox = new TextBox();
            var onFocus = new ValidationControl { Content = onFocusBox, TriggerControl = onFocusBox, TriggerPropertyName = "Text", InitialValidation = InitialValidationMode.OnFocus, ValidationRule = new EmptyValueValidationRule() };
            var onLostFocusBox = new TextBox();
            var onLostFocus = new ValidationControl { Content = onLostFocusBox, TriggerControl = onLostFocusBox, TriggerPropertyName = "Text", InitialValidation = InitialValidationMode.OnLostFocus, ValidationRule = new EmptyValueValidationRule() };
            var refreshedBox = new TextBox();
            var refreshed = new ValidationControl { Content = refreshedBox, TriggerControl = refreshedBox, TriggerPropertyName = "Text", InitialValidation = InitialValidationMode.OnFocus, ValidationRule = new EmptyValueValidationRule() };
            // All three boxes are empty, yet with a deferred initial mode none of them is invalid
            // when shown.
            var root = Show(new StackPanel { Children = { onFocus, onLostFocus, refreshed } });
            Assert.True(onFocus.IsValid && onLostFocus.IsValid && refreshed.IsValid);

            // OnFocus checks as soon as the box gains focus.
            onFocusBox.Focus(FocusState.Programmatic);
            Assert.False(onFocus.IsValid);

            // OnLostFocus stays valid while its box has focus, even after the text goes to a and
            // back to empty. It fails only once focus moves to another box.
            onLostFocusBox.Focus(FocusState.Programmatic);
            onLostFocusBox.Text = "a";
            onLostFocusBox.Text = "";
            Assert.True(onLostFocus.IsValid);
            onFocusBox.Focus(FocusState.Programmatic);
            Assert.False(onLostFocus.IsValid);

            Assert.Equal(3, root.GetVisualDescendents<ValidationControl>(false).Count());
            // Adding a RefreshValidation behavior runs the third control's check without any
            // focus, so its empty box turns invalid.
            Interaction.GetBehaviors(refreshed).Add(new RefreshValidation());
            Assert.False(refreshed.IsValid);
        }

        [Fact]
        public void ChangeableBackgroundFadesEachNewImageIn()
        {
            var background = Show(new ChangeableBackground());
            Image first = Part<Image>(background, "backgroundImage1");
            Image second = Part<Image>(background, "backgroundImage2");

            // The first URI goes to backgroundImage1 at opacity 1, with the other image at 0.
            background.ImageSourceUri = new Uri("ms-appx:///one.png");
            Assert.Equal("ms-appx:///one.png", ((BitmapImage)first.Source).UriSource.OriginalString);
            Assert.Equal(1, first.Opacity);
            Assert.Equal(0, second.Opacity);

            // The next URI goes to backgroundImage2 and the opacities swap, so the two images
            // alternate.
            background.ImageSourceUri = new Uri("ms-appx:///two.png");
            Assert.Equal("ms-appx:///two.png", ((BitmapImage)second.Source).UriSource.OriginalString);
            Assert.Equal(0, first.Opacity);
            Assert.Equal(1, second.Opacity);

            // A null URI clears both image sources.
            background.ImageSourceUri = null;
            Assert.Null(first.Source);
            Assert.Null(second.Source);
        }

        [Fact]
        public void CustomComboBoxOpensItsPopupAndShowsTheChoice()
        {
            var combo = new CustomComboBox { ItemsSource = new List<string> { "tea", "coffee" } };
            var elsewhere = new TextBlock();
            Show(new StackPanel { Children = { combo, elsewhere } });
            // The popup is found as the visual parent of the first item's container.
            Popup popup = combo.ContainerFromIndex(0).GetVisualParent<Popup>();
            Assert.False(popup.IsOpen);

            Host.Tap(combo);
            Assert.True(popup.IsOpen);

            // Choosing an item shows it in the single ContentPresenter and closes the popup. A tap
            // elsewhere also closes it.
            combo.SelectedItem = "coffee";
            Assert.Equal("coffee", combo.GetVisualDescendents<ContentPresenter>(false).Single().Content);
            Assert.False(popup.IsOpen);

            Host.Tap(combo);
            Host.Tap(elsewhere);
            Assert.False(popup.IsOpen);

            Host.Tap(combo);
            // Tapping an item's container selects that item and closes the popup.
            Host.Tap((ListViewItem)combo.ContainerFromIndex(0));
            Assert.Equal("tea", combo.SelectedItem);
            Assert.False(popup.IsOpen);

            // After ItemsSource is replaced, the containers still sit in the same popup.
            combo.ItemsSource = new List<string> { "juice", "milk" };
            Assert.Same(popup, combo.ContainerFromIndex(1).GetVisualParent<Popup>());
        }

        [Fact]
        public async Task PageItemContainerHandlesHeaderTapsAndZoom()
        {
            // A header tap is reported even without an enclosing ScrollViewer.
            var alone = Show(new PageItemContainer());
            int aloneTaps = 0;
            alone.HeaderTapped += (sender, e) => aloneTaps++;
            Host.Tap(Part<TextBlock>(alone, "TxbHeader"));
            Assert.Equal(1, aloneTaps);

            var item = new PageItemContainer { Text = "Section", Margin = new Thickness(600, 0, 0, 0), Width = 300, Height = 200 };
            var scrollViewer = Show(new ScrollViewer { Content = new StackPanel { Children = { item } } });
            int headerTaps = 0;
            item.HeaderTapped += (sender, e) => headerTaps++;

            Host.Tap(Part<TextBlock>(item, "TxbHeader"));
            Assert.Equal(1, headerTaps);
            Assert.Equal("Section", Part<TextBlock>(item, "TxbHeader").Text);

            Rectangle overlay = Part<Rectangle>(item, "zoomRectangle");
            // Zooming out to 0.5 shows zoomRectangle, and a pointer over it sets zoomBackground to
            // opacity 0.5.
            scrollViewer.ZoomToFactor(0.5f);
            Assert.Equal(Visibility.Visible, overlay.Visibility);
            Host.PointerEnter(overlay);
            Assert.Equal(0.5, Part<Rectangle>(item, "zoomBackground").Opacity);

            // ScrolledToItem may arrive later, so the test waits on a TaskCompletionSource for up
            // to 5000 ms. WhenAny returning the scrolled task means the event came in time.
            var scrolled = new TaskCompletionSource<bool>();
            item.ScrolledToItem += (sender, e) => scrolled.TrySetResult(true);
            // Tapping the overlay restores zoom 1 and hides the overlay.
            Host.Tap(overlay);
            Assert.Equal(1f, scrollViewer.ZoomFactor);
            Assert.Equal(Visibility.Collapsed, overlay.Visibility);
            Assert.Same(scrolled.Task, await Task.WhenAny(scrolled.Task, Task.Delay(5000)));
            // The final offset of 590 is 10 less than the item's left margin of 600.
            Assert.Equal(590, scrollViewer.HorizontalOffset);
        }

        [Fact]
        public void GridViewCustomItemsGivesTemplatesAndSpansByIndex()
        {
            var firstTemplate = new DataTemplate();
            var otherTemplate = new DataTemplate();
            var descriptor = new ItemsViewDescriptor { ItemTemplate = otherTemplate };
            // Item 0 gets its own template with column span 2 and row span 3. Other items fall
            // back to the descriptor's ItemTemplate and span 1.
            descriptor.Items.Add(new ItemViewDescriptor { ItemIndex = 0, ColumnSpan = 2, RowSpan = 3, ItemTemplate = firstTemplate });
            var grid = Show(new GridViewCustomItems { ItemsViewDescriptor = descriptor, ItemsSource = new List<string> { "a", "b" } });

            var first = (GridViewItem)grid.ContainerFromIndex(0);
            var second = (GridViewItem)grid.ContainerFromIndex(1);
            Assert.Same(firstTemplate, first.ContentTemplate);
            Assert.Equal(2, VariableSizedWrapGrid.GetColumnSpan(first));
            Assert.Equal(3, VariableSizedWrapGrid.GetRowSpan(first));
            Assert.Same(otherTemplate, second.ContentTemplate);
            Assert.Equal(1, VariableSizedWrapGrid.GetColumnSpan(second));
            Assert.NotNull(first.GetVisualParent<ScrollViewer>());

            // With Items null, every item uses the default template with span 1.
            var withoutItems = Show(new GridViewCustomItems { ItemsViewDescriptor = new ItemsViewDescriptor { ItemTemplate = otherTemplate, Items = null }, ItemsSource = new List<string> { "m", "n" } });
            var plain = (GridViewItem)withoutItems.ContainerFromIndex(0);
            Assert.Same(otherTemplate, plain.ContentTemplate);
            Assert.Equal(1, VariableSizedWrapGrid.GetRowSpan(plain));
        }

        [Fact]
        public void AutohideAppBarFollowsItsSettingsFrameAndPage()
        {
            TestHost.Start<TestApp>();
            Host.Launch("");
            var rootFrame = (Frame)Window.Current.Content;
            var innerFrame = new Frame();
            // The bar is tied to innerFrame and placed as the bottom app bar of the launched Page.
            var bar = new AutohideAppBar { AssociatedFrame = innerFrame };
            ((Page)rootFrame.Content).BottomAppBar = bar;

            // AlwaysVisible makes the bar sticky and open.
            bar.AlwaysVisible = true;
            Assert.True(bar.IsSticky);
            Assert.True(bar.IsOpen);

            // KeepOpen holds the bar open across navigation of its associated frame. Once it is
            // cleared, the next navigation closes the bar, even with AlwaysVisible still set.
            bar.KeepOpen = true;
            innerFrame.Navigate(typeof(TestPage), null);
            Assert.True(bar.IsOpen);
            bar.KeepOpen = false;
            innerFrame.Navigate(typeof(TestPage), null);
            Assert.False(bar.IsOpen);

            // Navigating the root frame also closes an open bar.
            bar.IsOpen = true;
            rootFrame.Navigate(typeof(TestPage), null);
            Assert.False(bar.IsOpen);
        }
    }
}
