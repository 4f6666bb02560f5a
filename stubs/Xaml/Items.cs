// Stand-in for the Windows Runtime's items controls (Windows.UI.Xaml.Controls): one container a
// item, under the template's ItemsPresenter or the control itself. Not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Controls
{
    public class DataTemplateSelector
    {
        public DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return SelectTemplateCore(item, container);
        }

        protected virtual DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            return null;
        }
    }

    public sealed class ItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>
    /// Containers are made each time the items change and once the template is applied; each is
    /// placed in the tree before PrepareContainerForItemOverride runs.
    /// </summary>
    [ContentProperty(Name = "Items")]
    public class ItemsControl : Control
    {
        public static DependencyProperty ItemsSourceProperty { get; } =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ItemsControl), null);

        public static DependencyProperty ItemTemplateProperty { get; } =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), null);

        public static DependencyProperty ItemTemplateSelectorProperty { get; } =
            DependencyProperty.Register("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(ItemsControl), null);

        private readonly List<UIElement> m_Containers = new List<UIElement>();

        private UIElement m_ItemsHost;

        public ItemsControl()
        {
            Items = new ItemCollection();
            Items.CollectionChanged += (sender, e) => RefreshContainers();
        }

        public ItemCollection Items { get; private set; }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
            set { SetValue(ItemTemplateSelectorProperty, value); }
        }

        internal IEnumerable<UIElement> Containers
        {
            get { return m_Containers; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return m_ItemsHost == this ? base.VisualChildren.Concat(m_Containers) : base.VisualChildren; }
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            return index >= 0 && index < m_Containers.Count ? m_Containers[index] : null;
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        /// <summary>
        /// The item becomes the container's content, with ItemTemplate or else the selector's
        /// template.
        /// </summary>
        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            DataTemplate template = ItemTemplate ?? (ItemTemplateSelector == null ? null : ItemTemplateSelector.SelectTemplate(item, element));
            ContentControl contentControl = element as ContentControl;
            if (contentControl != null && contentControl != item)
            {
                contentControl.ContentTemplate = template;
                contentControl.Content = item;
            }
            ContentPresenter contentPresenter = element as ContentPresenter;
            if (contentPresenter != null && contentPresenter != item)
            {
                // A ContentPresenter container gets the item as Content but no ContentTemplate, so
                // neither ItemTemplate nor the selector reaches it in this stub, unlike the
                // Windows Runtime, which applies the item template to ContentPresenter containers
                // too.
                contentPresenter.Content = item;
            }
        }

        internal override void OnTemplateApplied()
        {
            RefreshContainers();
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ItemsSourceProperty)
            {
                // ItemsSource is copied into Items once per assignment, so later changes to a
                // source collection do not show here, unlike the Windows Runtime, which follows a
                // source that raises collection change notifications.
                Items.Clear();
                foreach (object item in (newValue as IEnumerable) ?? new object[0])
                {
                    Items.Add(item);
                }
            }
        }

        private void RefreshContainers()
        {
            // Every change to Items discards and rebuilds every container in this stub, unlike the
            // Windows Runtime, which generates containers for added items and keeps the rest.
            m_Containers.ForEach(Detach);
            m_Containers.Clear();
            // Once found, the ItemsPresenter stays the host wherever the control's code moves it.
            if (!(m_ItemsHost is ItemsPresenter))
            {
                m_ItemsHost = FindItemsPresenter(TemplateRoot) ?? (UIElement)this;
            }
            foreach (object item in Items)
            {
                UIElement container = (UIElement)(IsItemItsOwnContainerOverride(item) ? item : GetContainerForItemOverride());
                m_Containers.Add(container);
                container.VisualParent = m_ItemsHost;
                PrepareContainerForItemOverride(container, item);
                if (m_ItemsHost.IsLive)
                {
                    Host.Enter(container);
                }
            }
        }

        private ItemsPresenter FindItemsPresenter(UIElement element)
        {
            if (element == null)
            {
                return null;
            }
            ItemsPresenter presenter = element as ItemsPresenter;
            if (presenter != null && presenter.TemplatedParent == this)
            {
                return presenter;
            }
            return element.VisualChildren.Select(FindItemsPresenter).FirstOrDefault(found => found != null);
        }
    }

    /// <summary>
    /// In an items control's template: the place of its containers.
    /// </summary>
    public sealed class ItemsPresenter : FrameworkElement
    {
        internal override IEnumerable<UIElement> VisualChildren
        {
            get
            {
                ItemsControl owner = TemplatedParent as ItemsControl;
                return owner == null ? base.VisualChildren : owner.Containers.Where(container => container.VisualParent == this);
            }
        }
    }

    public sealed class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Selector : ItemsControl
    {
        public static DependencyProperty SelectedItemProperty { get; } =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), null);

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            // SelectionChanged carries no added or removed items here, unlike the Windows Runtime,
            // whose arguments list them.
            if (dp == SelectedItemProperty && SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class SelectorItem : ContentControl
    {
        /// <summary>
        /// A tap selects this container's item in the ListViewBase that holds it.
        /// </summary>
        internal override void OnRouted(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            ListViewBase owner = VisualParent as ListViewBase ?? (VisualParent == null ? null : VisualParent.TemplatedParent as ListViewBase);
            if (routedEvent == RoutedEvent.Tapped && owner != null)
            {
                owner.SelectedItem = owner.Items[owner.Containers.ToList().IndexOf(this)];
            }
            base.OnRouted(routedEvent, e);
        }
    }

    public class ListViewItem : SelectorItem
    {
    }

    public class GridViewItem : SelectorItem
    {
    }

    public class ListViewBase : Selector, ISemanticZoomInformation
    {
    }

    public class ListView : ListViewBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListViewItem;
        }
    }

    public class GridView : ListViewBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridViewItem;
        }
    }
}
