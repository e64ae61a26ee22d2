/*
 * Hosts a ListView assigned through List and shows NoResultsLabel only while the list's
 * ItemsSource is null or empty. Each time ItemsSource is replaced, emptiness is checked once. If
 * the new source raises CollectionChanged, the previous source's handler is detached and a new
 * handler is attached to recheck on every change. The layout's BindingContext is passed on to the
 * list.
 */
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls
{
    public partial class ListViewWithEmptySupport : StackLayout
    {
        private ListView listView;
        private INotifyCollectionChanged observedCollection;
        private NotifyCollectionChangedEventHandler observedCollectionHandler;
        public ListView List
        {
            get
            {
                return listView;
            }
            set
            {
                listView = value;
                // Only ItemsSource changes are acted on; other property changes are ignored by the
                // handler.
                listView.PropertyChanged += ListView_PropertyChanged;
                listView.VerticalOptions = LayoutOptions.FillAndExpand;
                Children.Add(listView);
            }
        }

        private void ListView_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (AreChangingTheItemsOfTheListView(e.PropertyName))
            {
                if (listView.ItemsSource == null || listView.ItemsSource.Cast<object>().Count() == 0)
                {
                    NoResultsLabel.IsVisible = true;
                    NoResultsLabel.Opacity = 1;
                }
                else
                {
                    NoResultsLabel.IsVisible = false;
                    NoResultsLabel.Opacity = 0;
                }

                // The old handler is kept in a field so it can be removed here. Otherwise a
                // replaced collection would keep toggling the label.
                if (observedCollection != null)
                {
                    observedCollection.CollectionChanged -= observedCollectionHandler;
                    observedCollection = null;
                    observedCollectionHandler = null;
                }

                if (List.ItemsSource is INotifyCollectionChanged)
                {
                    // This is captured by the handler so it tests the collection it was attached
                    // to. If the first MoveNext on a new enumerator fails, the collection is
                    // empty.
                    var listViewCollection = List.ItemsSource;

                    observedCollection = (INotifyCollectionChanged)List.ItemsSource;
                    observedCollectionHandler =
                          (object s, NotifyCollectionChangedEventArgs a) =>
                          {
                              if (!listViewCollection.GetEnumerator().MoveNext())
                              {
                                  NoResultsLabel.IsVisible = true;
                                  NoResultsLabel.Opacity = 1;
                              }
                              else
                              {
                                  NoResultsLabel.IsVisible = false;
                                  NoResultsLabel.Opacity = 0;
                              }
                          };
                    observedCollection.CollectionChanged += observedCollectionHandler;
                }
            }
        }

        private bool AreChangingTheItemsOfTheListView(string propertyName)
        {
            return "ItemsSource".Equals(propertyName);
        }

        public ListViewWithEmptySupport()
        {
            InitializeComponent();

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Orientation = StackOrientation.Vertical;
            Padding = new Thickness(10, 0);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This line dereferences listView, so List must be assigned before the binding context
            // is set.
            listView.BindingContext = BindingContext;
        }
    }
}
