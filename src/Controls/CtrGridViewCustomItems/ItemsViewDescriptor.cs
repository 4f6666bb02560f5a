using System.Collections.ObjectModel;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Controls.CtrGridViewCustomItems
{
    /// <summary>
    /// Class tht stores information about custom items
    /// </summary>
    public class ItemsViewDescriptor : DependencyObject
    {
        /// <summary>
        /// Name of the <see cref="Items"/> property
        /// </summary>
        private const string ITEMS_PROPERTY_NAME = "Items";

        /// <summary>
        /// Name of the <see cref="ItemTemplate"/> property
        /// </summary>
        private const string ITEM_TEMPLATE_PROPERTY_NAME = "ItemTemplate";

        /// <summary>
        /// Dependency property for <see cref="ItemTemplate"/>
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(ITEM_TEMPLATE_PROPERTY_NAME, typeof(DataTemplate), typeof(ItemsViewDescriptor), null);

        /// <summary>
        /// Dependency property for <see cref="Items"/>
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(ITEMS_PROPERTY_NAME, typeof(ObservableCollection<ItemViewDescriptor>), typeof(ItemsViewDescriptor), null);

        /// <summary>
        /// Gets or sets default DataTemplate for all items.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets <see cref="ItemViewDescriptor"/>
        /// </summary>
        public ObservableCollection<ItemViewDescriptor> Items
        {
            // Lookups by ItemIndex take the first match, so with duplicate indexes the later
            // entries are never used.
            get { return (ObservableCollection<ItemViewDescriptor>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Default .ctor
        /// </summary>
        public ItemsViewDescriptor()
        {
            // Every instance gets its own collection. A default value in the property metadata
            // would be one list shared by all descriptors.
            this.Items = new ObservableCollection<ItemViewDescriptor>();
        }
    }
}
