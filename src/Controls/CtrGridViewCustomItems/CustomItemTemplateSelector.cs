using Ellaza.Framework.Common.Helpers;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System.Linq;
using System.Collections;

namespace Ellaza.Framework.Common.Controls.CtrGridViewCustomItems
{
    /// <summary>
    /// Data template selector for custom item list - <see cref="GridViewCustomItems"/>
    /// </summary>
    public class CustomItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets <see cref="ItemsViewDescriptor"/>
        /// </summary>
        public ItemsViewDescriptor ItemsViewDescriptor { get; set; }

        /// <summary>
        /// Selects template depending on container and data item.
        /// </summary>
        /// <param name="item">Item which should be viewed.</param>
        /// <param name="container">Data container.</param>
        /// <returns>Datatemplate used to view container.</returns>
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // The ListViewBase is found by walking up from the container, so the container must
            // already be in the visual tree.
            var parent = VisualTreeHelperHelper.GetVisualParent<ListViewBase>(container);

            if (parent == null || this.ItemsViewDescriptor == null)
            {
                return base.SelectTemplateCore(item, container);
            }

            var items = parent.ItemsSource as IList;

            if (items == null)
            {
                return base.SelectTemplateCore(item, container);
            }

            // IndexOf returns -1 for an item not in the list. That only matches a descriptor with
            // ItemIndex -1. Duplicate items all resolve to the first index.
            var currentIndex = items.IndexOf(item);
            // Items set to null leaves only the descriptor-wide template, as in GridViewCustomItems.
            var currentItemViewDescriptor = this.ItemsViewDescriptor.Items == null ? null : this.ItemsViewDescriptor.Items.FirstOrDefault(id => id.ItemIndex == currentIndex);

            // Priority order: the per-index template first, then the descriptor-wide template,
            // then the base selector.
            if (currentItemViewDescriptor != null && currentItemViewDescriptor.ItemTemplate != null)
            {
                return currentItemViewDescriptor.ItemTemplate;
            }

            if (this.ItemsViewDescriptor.ItemTemplate != null)
            {
                return this.ItemsViewDescriptor.ItemTemplate;
            }

            return base.SelectTemplateCore(item, container);
        }
    }
}
