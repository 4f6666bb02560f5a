/*
 * Tests how behaviors attach to and detach from elements as those elements enter and leave the
 * visual tree. It also checks how ChangeRatioBehavior resizes its element and raises view events
 * when the window resizes, and how ScrollableItemVisibilityBehavior reports the visibility of list
 * items inside a scroller. CountingBehavior counts its OnAttached and OnDetaching calls so the
 * first test can check each transition. Several tests start a fresh app through TestHost and show
 * content with ControlTests.Show, so they rely on that helper's window setup.
 */
using System;
using System.Reflection;
using Ellaza.Framework.Common.Behaviors;
using Ellaza.Framework.Common.Behaviors.Base;
using Ellaza.Framework.Common.EventArguments;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    /// <summary>
    /// Each override runs the base method before moving its counter.
    /// </summary>
    public class CountingBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Public counters read by the test. They are never reset, so the expected values keep
        /// growing across the whole test.
        /// </summary>
        public int Attached;

        public int Detached;

        protected override void OnAttached()
        {
            base.OnAttached();
            Attached++;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            Detached++;
        }
    }

    public class BehaviorTests
    {
        [Fact]
        public void BehaviorsFollowTheirElementInAndOutOfTheTree()
        {
            var element = new Grid();
            var root = ControlTests.Show(new StackPanel { Children = { element } });
            var behavior = new CountingBehavior();

            // Adding the behavior to an element that is already shown attaches it at once:
            // AssociatedObject becomes the element and Attached becomes 1.
            Interaction.GetBehaviors(element).Add(behavior);
            Assert.Same(element, behavior.AssociatedObject);
            Assert.Equal(1, behavior.Attached);

            // Leaving the tree detaches the behavior and rejoining attaches it again, while the
            // behavior stays in the collection the whole time.
            root.Children.Remove(element);
            Assert.Equal(1, behavior.Detached);
            root.Children.Add(element);
            Assert.Equal(2, behavior.Attached);

            // Removing the behavior from the collection detaches it (Detached 2) and clears
            // AssociatedObject. After that, tree changes no longer reach it, so removing the
            // element from the tree leaves Detached at 2.
            Interaction.GetBehaviors(element).Remove(behavior);
            Assert.Null(behavior.AssociatedObject);
            Assert.Equal(2, behavior.Detached);
            root.Children.Remove(element);
            Assert.Equal(2, behavior.Detached);

            var other = new Grid();
            root.Children.Add(element);
            root.Children.Add(other);
            // Assigning AssociatedObject directly: across moving it from element to other and then
            // removing element, exactly one detach is counted, not two, bringing Detached to 3.
            behavior.AssociatedObject = element;
            behavior.AssociatedObject = other;
            root.Children.Remove(element);
            Assert.Equal(3, behavior.Detached);

            var cleared = new CountingBehavior();
            Interaction.GetBehaviors(other).Add(cleared);
            // Clearing the collection must detach each behavior in it, shown here by the null
            // AssociatedObject.
            Interaction.GetBehaviors(other).Clear();
            Assert.Null(cleared.AssociatedObject);
        }

        [Fact]
        public void ChangeRatioBehaviorKeepsTheDesignRatio()
        {
            // Starts the app at 1024 by 768 and launches it with an empty argument, so the window
            // holds a Frame whose content is a Page.
            TestHost.Start<TestApp>();
            Host.ResizeWindow(1024, 768);
            Host.Launch("");
            var page = (Page)((Frame)Window.Current.Content).Content;
            var element = new Grid();
            var layout = new Grid { Children = { element } };
            var full = new VisualState { Name = "Full" };
            // The layout owns one state group with a single state named Full. The last assertion
            // expects the behavior to move that group into Full.
            VisualStateManager.GetVisualStateGroups(layout).Add(new VisualStateGroup { States = { full } });
            page.Content = layout;
            var behavior = new ChangeRatioBehavior { Width = 400, Height = 200 };
            int toFull = 0;
            int toSnapped = 0;
            behavior.ViewChangedToFull += (sender, e) => toFull++;
            behavior.ViewChangedToSnapped += (sender, e) => toSnapped++;
            Interaction.GetBehaviors(element).Add(behavior);

            // At 1280 by 1024 the width becomes 400 / ((1366 / 768) / 1.25) = 400 / 1.4229 ≈
            // 281.1, checked to six decimals. The height stays at the design 200 and
            // ViewChangedToFull fires once.
            Host.ResizeWindow(1280, 1024);
            Assert.Equal(400 / ((1366d / 768) / 1.25), element.Width, 6);
            Assert.Equal(200, element.Height);
            Assert.Equal(1, toFull);

            // At 320 wide the width follows the window at 320 and the height becomes 200 / (768 /
            // 1024) = 200 / 0.75 ≈ 266.67. ViewChangedToSnapped fires once.
            Host.ResizeWindow(320, 1024);
            Assert.Equal(320, element.Width);
            Assert.Equal(200 / (768 / 1024d), element.Height, 6);
            Assert.Equal(1, toSnapped);

            // Resizes while the element is out of the tree. Re-adding it must reapply the full
            // width, raise ViewChangedToFull again and set the layout's Full state.
            layout.Children.Remove(element);
            Host.ResizeWindow(1280, 1024);
            layout.Children.Add(element);
            Assert.Equal(400 / ((1366d / 768) / 1.25), element.Width, 6);
            Assert.True(toFull > 1);
            Assert.Same(full, VisualStateManager.GetVisualStateGroups(layout)[0].CurrentState);
        }

        [Fact]
        public void ScrollableItemVisibilityBehaviorReportsOnlyChanges()
        {
            // Both items are 400 wide. The second item's left margin of 1200 makes it start out
            // hidden, as the first assertion expects.
            var first = new Grid { Width = 400, Height = 100 };
            var second = new Grid { Width = 400, Height = 100, Margin = new Thickness(1200, 0, 0, 0) };
            var list = new ListView { Items = { first, second } };
            var zoom = new SemanticZoom { ZoomedInView = list };
            var firstBehavior = new ScrollableItemVisibilityBehavior();
            var secondBehavior = new ScrollableItemVisibilityBehavior();
            Interaction.GetBehaviors(first).Add(firstBehavior);
            Interaction.GetBehaviors(second).Add(secondBehavior);
            // Events are appended in order to one string, so each assertion also checks their
            // order and that none repeats.
            string events = "";
            // Only the first behavior has an IsItemVisibleChanged handler, so every "changed"
            // entry comes from the first item.
            firstBehavior.IsItemVisibleChanged += (sender, e) => events += "first changed;";
            firstBehavior.ItemChangedToVisible += (sender, e) => events += "first visible;";
            firstBehavior.ItemChangedToNotVisible += (sender, e) => events += "first hidden;";
            secondBehavior.ItemChangedToVisible += (sender, e) => events += "second visible;";
            secondBehavior.ItemChangedToNotVisible += (sender, e) => events += "second hidden;";

            var scrollViewer = ControlTests.Show(new ScrollViewer { Content = zoom });
            Assert.Equal("first changed;first visible;second hidden;", events);

            events = "";
            // At offset 900 the first item scrolls out and the second comes in.
            scrollViewer.ScrollToHorizontalOffset(900);
            Assert.Equal("first changed;first hidden;second visible;", events);
            Assert.False(firstBehavior.IsItemVisible);

            events = "";
            // Moving from 900 to 950 keeps both states. After zooming to 0.5, collapsing the
            // second item and zooming back, the record holds only the first item turning visible,
            // with no entry for the collapsed second item.
            scrollViewer.ScrollToHorizontalOffset(950);
            scrollViewer.ChangeView(0, null, 0.5f);
            second.Visibility = Visibility.Collapsed;
            scrollViewer.ChangeView(null, null, 1f);
            Assert.Equal("first changed;first visible;", events);

            events = "";
            // Turns the first behavior off by setting its non-public IsEnabled property through
            // reflection. Scrolling back to 900 then records nothing.
            typeof(ScrollableItemVisibilityBehavior).GetProperty("IsEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(firstBehavior, false);
            scrollViewer.ScrollToHorizontalOffset(900);
            Assert.Equal("", events);

            second.Visibility = Visibility.Visible;
            second.Margin = new Thickness(2000, 0, 0, 0);
            // Switching away from the zoomed-in view records nothing. Switching back makes the
            // second item, now at margin 2000, report that it is hidden.
            zoom.IsZoomedInViewActive = false;
            Assert.Equal("", events);
            zoom.IsZoomedInViewActive = true;
            Assert.Equal("second hidden;", events);

            events = "";
            // While the second item is out of the list it reports nothing, even when scrolled to 0
            // with zero margin. Adding it back ends the record with it turning visible, and
            // scrolling to 3000 hides it again.
            list.Items.Remove(second);
            second.Margin = new Thickness(0);
            scrollViewer.ScrollToHorizontalOffset(0);
            Assert.DoesNotContain("second", events);
            list.Items.Add(second);
            Assert.EndsWith("second visible;", events);
            events = "";
            scrollViewer.ScrollToHorizontalOffset(3000);
            Assert.Equal("second hidden;", events);
        }
    }
}
