using Ellaza.Framework.Common.Helpers;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System.Linq;
using System.Collections;

namespace Ellaza.Framework.Common.Controls.CtrGridViewCustomItems
{
    /// <summary>
    /// GridView control with extended capabilities to set size of certain items and setting different ItemTemplates to certain indexes.
    /// </summary>
    public class GridViewCustomItems : GridView
    {
        /// <summary>
        /// Name of the FirstItemTemplate property
        /// </summary>
        private const string FIRST_ITEM_TEMPLATE_PROPERTY_NAME = "FirstItemTemplate";

        /// <summary>
        /// Name of the FurtherItemsTemplate property
        /// </summary>
        private const string FURTHER_ITEMS_TEMPLATE_PROPERTY_NAME = "FurtherItemsTemplate";

        /// <summary>
        /// Name of the <see cref="ItemsViewDescriptor"/> property
        /// </summary>
        private const string ITEMS_VIEW_DESCRIPTOR_PROPERTY_NAME = "ItemsViewDescriptor";

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty FirstItemTemplateProperty =
            DependencyProperty.Register(FIRST_ITEM_TEMPLATE_PROPERTY_NAME, typeof(DataTemplate), typeof(GridViewCustomItems), null);

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty FurtherItemsTemplateProperty =
            DependencyProperty.Register(FURTHER_ITEMS_TEMPLATE_PROPERTY_NAME, typeof(DataTemplate), typeof(GridViewCustomItems), null);

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty ItemsViewDescriptorProperty =
            DependencyProperty.Register(ITEMS_VIEW_DESCRIPTOR_PROPERTY_NAME, typeof(ItemsViewDescriptor), typeof(GridViewCustomItems), new PropertyMetadata(null, OnItemsViewDescriptorPropertyChanged));

        /// <summary>
        /// One selector instance lives for the whole control; assigning a new ItemsViewDescriptor
        /// only swaps the descriptor inside it.
        /// </summary>
        private readonly CustomItemTemplateSelector m_ItemTemplateSelector;

        /// <summary>
        /// Gets or sets the <see cref="ItemsViewDescriptor"/>
        /// </summary>
        public ItemsViewDescriptor ItemsViewDescriptor
        {
            get { return (ItemsViewDescriptor)GetValue(ItemsViewDescriptorProperty); }
            set { SetValue(ItemsViewDescriptorProperty, value); }
        }

        /// <summary>
        /// Default .ctor
        /// </summary>
        public GridViewCustomItems()
        {
            // Looks up the implicit style keyed to this type instead of the GridView style.
            this.DefaultStyleKey = typeof(GridViewCustomItems);

            m_ItemTemplateSelector = new CustomItemTemplateSelector();

            // Setting ItemTemplateSelector directly in markup would replace this selector, and
            // ItemsViewDescriptor templates would then be ignored.
            this.ItemTemplateSelector = m_ItemTemplateSelector;
        }

        /// <summary>
        /// Method to response to changes in ItemsViewDescriptorPropertyChanged
        /// </summary>
        /// <param name="d">Dependency object where changes happend</param>
        /// <param name="e">Dependency changed args - containts old, new values</param>
        private static void OnItemsViewDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (GridViewCustomItems)d;

            // The selector is kept in step through this callback because it is not a dependency
            // object and cannot bind.
            view.m_ItemTemplateSelector.ItemsViewDescriptor = (ItemsViewDescriptor)e.NewValue;
        }

        /// <summary>
        /// Changes columns and row span for the container
        /// </summary>
        /// <param name="element">container</param>
        /// <param name="item">data item</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var parent = VisualTreeHelperHelper.GetVisualParent<ListViewBase>(element);

            if (parent == null || this.ItemsViewDescriptor == null || this.ItemsViewDescriptor.Items == null)
            {
                base.PrepareContainerForItemOverride(element, item);
                return;
            }

            var items = parent.ItemsSource as IList;

            if (items == null)
            {
                base.PrepareContainerForItemOverride(element, item);
                return;
            }

            // Spans are resolved by index in ItemsSource, so they follow positions, not items.
            // After an insert, spans shift to whichever item now sits at that index.
            var currentIndex = items.IndexOf(item);
            var currentItemViewDescriptor = this.ItemsViewDescriptor.Items.FirstOrDefault(id => id.ItemIndex == currentIndex);

            if (currentItemViewDescriptor != null)
            {
                // The spans only take effect when the items panel is a VariableSizedWrapGrid.
                VariableSizedWrapGrid.SetColumnSpan((UIElement)element, currentItemViewDescriptor.ColumnSpan);
                VariableSizedWrapGrid.SetRowSpan((UIElement)element, currentItemViewDescriptor.RowSpan);
            }

            // The base call runs after the spans are set, on every path, so the container keeps
            // standard preparation.
            base.PrepareContainerForItemOverride(element, item);
        }
    }
}
