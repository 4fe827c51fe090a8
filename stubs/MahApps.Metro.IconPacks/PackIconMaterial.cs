// Stand-in for MahApps.Metro.IconPacks (not served by any registry here): only the members SymeNia uses;
// it shows a plain text symbol for each kind instead of the vector glyph.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MahApps.Metro.IconPacks
{
    public class PackIconMaterial : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(PackIconMaterialKind), typeof(PackIconMaterial));

        static PackIconMaterial()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Kind)) { RelativeSource = RelativeSource.TemplatedParent, Converter = new SymbolConverter() });
            TemplateProperty.OverrideMetadata(typeof(PackIconMaterial), new FrameworkPropertyMetadata(new ControlTemplate(typeof(PackIconMaterial)) { VisualTree = text }));
        }

        public PackIconMaterialKind Kind
        {
            get { return (PackIconMaterialKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        private class SymbolConverter : IValueConverter
        {
            // In the order of PackIconMaterialKind.
            private static readonly string[] Symbols = { "⌕", "✎", "✖", "›", "‹", "˅", "˄", "–", "□", "✕", "✎", "✖" };

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Symbols[(int)value];
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
