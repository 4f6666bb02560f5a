/*
 * Checks that ProgressInfo, built with keys a and b, raises Comleted and PropertyChanged only when
 * its overall state flips, not on every key update.
 */
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class ProgressInfoTests
    {
        [Fact]
        public void EventsFollowOnlyTheTransitions()
        {
            var progress = new ProgressInfo("a", "b");
            int completed = 0;
            int changed = 0;
            progress.Comleted += (sender, e) => completed++;
            progress.PropertyChanged += (sender, e) => changed++;

            // Completing only a leaves b pending, so the state stays in progress and no event
            // fires.
            progress.SetCompleted("a");
            Assert.True(progress.IsInProgress);
            Assert.Equal(0, completed + changed);

            // Completing b as well finishes every key. This raises one Comleted and one
            // PropertyChanged, and stores the data under b.
            progress.SetCompleted("b", "data");
            Assert.True(progress.IsCompleted);
            Assert.Equal(1, completed);
            Assert.Equal(1, changed);
            Assert.Equal("data", progress.GetProgressDataItem("b"));

            // Reopening a returns to in progress with one more PropertyChanged but no further
            // Comleted.
            progress.SetInProgress("a");
            Assert.True(progress.IsInProgress);
            Assert.Equal(1, completed);
            Assert.Equal(2, changed);
        }
    }
}
