/*
 * A search box that filters any bound collection by matching the typed text against every property
 * value of each item, and shows the matches in a drop-down grid. Setting ItemsSource installs the
 * filter on the collection's default view, and typing re-runs it. Focus shows the grid; losing
 * focus hides it, and clears the selected values when nothing matches. Picking a row copies the
 * item properties named by CellValue and CellName into SelectedValueId and SelectedValueName,
 * raises the bubbling SelectedItem event, and writes the name back into the text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SymeNia.UserControls
{
    /// <summary>
    /// Interaction logic for TextBoxSearch.xaml
    /// </summary>
    public partial class TextBoxSearch : UserControl
    {
        /// <summary>
        /// The view over ItemsSource whose Filter is replaced as the text changes. It stays null
        /// until a non-null source is set.
        /// </summary>
        private ICollectionView _collectionView;

        public TextBoxSearch()
        {
            InitializeComponent();

            // The grid starts hidden and appears only when the text box gets focus.
            dgData.Visibility = System.Windows.Visibility.Hidden;
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(TextBoxSearch), new PropertyMetadata(null, OnItemsSourceChanged));
        
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// GetDefaultView returns the view shared by every binding to the same collection, so this
        /// filter also narrows what other controls bound to it show. A null source gives a null
        /// view, which leaves _collectionView null so the handlers below do nothing.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tbSearch = (TextBoxSearch)d;
            var collectionView = CollectionViewSource.GetDefaultView(e.NewValue);
            if (collectionView != null)
                collectionView.Filter = tbSearch.FilterData;
            tbSearch._collectionView = collectionView;
        }

        /// <summary>
        /// Matches case-insensitively on the ToString of each property value, read through
        /// TypeDescriptor. For the text "ab", an item whose Code is "CAB-1" passes. Null values are
        /// skipped, and empty text lets every item through.
        /// </summary>
        private bool FilterData(object item)
        {
            if (string.IsNullOrEmpty(txtSearch.Text))
                return true;

            foreach (var property in TypeDescriptor.GetProperties(item))
            {
                var value = ((PropertyDescriptor)property).GetValue(item);
                if (value != null && value.ToString().ToLower().Contains(txtSearch.Text.ToLower()))
                    return true;
            }

            return false;
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            // Enumerating the view yields only items that already pass the filter, so a count of
            // zero means the typed text matches nothing. In that case the selection is cleared so
            // outer bindings do not keep the last chosen item.
            if (_collectionView != null && _collectionView.Cast<object>().Count(item => _collectionView.Filter(item)) == 0)
            {
                SelectedValueId = null;
                SelectedValueName = null;
                dgData.Visibility = System.Windows.Visibility.Hidden;
            }
            else
                dgData.Visibility = System.Windows.Visibility.Hidden;
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            dgData.Visibility = System.Windows.Visibility.Visible;
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_collectionView != null)
            {
                // The lambda reads txtSearch.Text each time it tests an item, so the view always
                // reflects the current text.
                _collectionView.Filter = item =>
                {
                    if (string.IsNullOrEmpty(txtSearch.Text))
                        return true;

                    foreach (var property in TypeDescriptor.GetProperties(item))
                    {
                        var value = ((PropertyDescriptor)property).GetValue(item);
                        if (value != null && value.ToString().ToLower().Contains(txtSearch.Text.ToLower()))
                            return true;
                    }

                    return false;
                };

                // Refresh re-evaluates every item against the new text so the grid shows only
                // current matches.
                _collectionView.Refresh();
            }
        }

        private void dgData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = dgData.SelectedItem;
            // CellValue and CellName hold property names, not values; those names are looked up on
            // the selected item.
            var cellValue = CellValue.ToString();
            var cellName = CellName.ToString();

            if (selectedItem != null)
            {
                var properties = TypeDescriptor.GetProperties(selectedItem);

                // Find is called with ignoreCase true, so "id" matches a property named "ID". A
                // name with no matching property leaves the previous SelectedValueId untouched.
                PropertyDescriptor propertyValueId = properties.Find(cellValue, true);
                if (propertyValueId != null)
                {
                    this.SetValue(SelectedValueIdProperty, propertyValueId.GetValue(selectedItem));
                }

                PropertyDescriptor propertyValueName = properties.Find(cellName, true);
                if (propertyValueName != null)
                {
                    this.SetValue(SelectedValueNameProperty, propertyValueName.GetValue(selectedItem)?.ToString());
                }
                                
                // The event is raised after both values are set, so handlers read the new
                // selection.
                RoutedEventArgs routedEvent = new RoutedEventArgs(SelectedItemEvent, this);
                RaiseEvent(routedEvent);

                // Setting the text fires TextChanged, which refilters the list to rows matching
                // the chosen name.
                txtSearch.Text = propertyValueName?.GetValue(selectedItem)?.ToString();
                dgData.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Holds the name of the item property whose value becomes SelectedValueId.
        /// </summary>
        public object CellValue
        {
            get => GetValue(CellValueProperty);
            set => SetValue(CellValueProperty, value);
        }

        public static readonly DependencyProperty CellValueProperty =
                                     DependencyProperty.Register("CellValue",
                                     typeof(object),
                                     typeof(TextBoxSearch));

        /// <summary>
        /// Holds the name of the item property shown in the box and copied to SelectedValueName.
        /// </summary>
        public object CellName
        {
            get => GetValue(CellNameProperty);
            set => SetValue(CellNameProperty, value);
        }

        public static readonly DependencyProperty CellNameProperty =
                                     DependencyProperty.Register("CellName",
                                     typeof(object),
                                     typeof(TextBoxSearch));

        /// <summary>
        /// Changed only by a selection, or cleared to null on lost focus. It has no default other
        /// than null.
        /// </summary>
        public object SelectedValueId
        {
            get => GetValue(SelectedValueIdProperty);
            set => SetValue(SelectedValueIdProperty, value);
        }

        public static readonly DependencyProperty SelectedValueIdProperty =
                                     DependencyProperty.Register("SelectedValueId",
                                     typeof(object),
                                     typeof(TextBoxSearch));

        public object SelectedValueName
        {
            get => GetValue(SelectedValueNameProperty);
            set => SetValue(SelectedValueNameProperty, value);
        }

        public static readonly DependencyProperty SelectedValueNameProperty =
                                     DependencyProperty.Register("SelectedValueName",
                                     typeof(object),
                                     typeof(TextBoxSearch));

        /// <summary>
        /// Bubble routing lets a parent element handle the selection without subscribing to this
        /// control directly.
        /// </summary>
        public static readonly RoutedEvent SelectedItemEvent = EventManager.RegisterRoutedEvent(
                                           "SelectedItem", RoutingStrategy.Bubble,
                                           typeof(RoutedEventHandler), typeof(TextBoxSearch));

        public event RoutedEventHandler SelectedItem
        {
            add { AddHandler(SelectedItemEvent, value); }
            remove { RemoveHandler(SelectedItemEvent, value); }
        }
    }
}
