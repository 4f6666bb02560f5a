using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Controls.CtrGridViewCustomItems
{
    /// <summary>
    /// Class that describes one item
    /// </summary>
    public class ItemViewDescriptor : DependencyObject
    {
        /// <summary>
        /// Name of the <see cref="ColumnSpan"/> property
        /// </summary>
        private const string COLUMN_SPAN_PROPERTY_NAME = "ColumnSpan";

        /// <summary>
        /// Name of the <see cref="ItemIndex"/> property
        /// </summary>
        private const string ITEM_INDEX_PROPERTY_NAME = "ItemIndex";

        /// <summary>
        /// Name of the <see cref="ItemTemplate"/> property
        /// </summary>
        private const string ITEM_TEMPLATE_PROPERTY_NAME = "ItemTemplate";

        /// <summary>
        /// Name of the <see cref="RowSpan"/> property
        /// </summary>
        private const string ROW_SPAN_PROPERTY_NAME = "RowSpan";

        /// <summary>
        /// Dependency property for <see cref="ColumnSpan"/>
        /// </summary>
        public static readonly DependencyProperty ColumnSpanProperty =
            DependencyProperty.Register(COLUMN_SPAN_PROPERTY_NAME, typeof(int), typeof(ItemViewDescriptor), null);

        /// <summary>
        /// Dependency property for <see cref="ItemIndex"/>
        /// </summary>
        public static readonly DependencyProperty ItemIndexProperty =
            DependencyProperty.Register(ITEM_INDEX_PROPERTY_NAME, typeof(int), typeof(ItemViewDescriptor), null);

        /// <summary>
        /// Dependency property for <see cref="ItemTemplate"/>
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(ITEM_TEMPLATE_PROPERTY_NAME, typeof(DataTemplate), typeof(ItemViewDescriptor), null);

        /// <summary>
        /// Dependency property for <see cref="RowSpan"/>
        /// </summary>
        public static readonly DependencyProperty RowSpanProperty =
            DependencyProperty.Register(ROW_SPAN_PROPERTY_NAME, typeof(int), typeof(ItemViewDescriptor), null);

        /// <summary>
        /// Gets or sets number of columns this item should span
        /// </summary>
        public int ColumnSpan
        {
            get { return (int)GetValue(ColumnSpanProperty); }
            // Matched against the item's position in ItemsSource. A value of -1 matches every item
            // not found in the list.
            set { SetValue(ColumnSpanProperty, value); }
        }

        /// <summary>
        /// Gets or sets index of the item in list
        /// </summary>
        public int ItemIndex
        {
            get { return (int)GetValue(ItemIndexProperty); }
            set { SetValue(ItemIndexProperty, value); }
        }

        /// <summary>
        /// Gets or sets <see cref="DataTemplate"/>
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets number of rows this item should span
        /// </summary>
        public int RowSpan
        {
            get { return (int)GetValue(RowSpanProperty); }
            set { SetValue(RowSpanProperty, value); }
        }
    }
}
