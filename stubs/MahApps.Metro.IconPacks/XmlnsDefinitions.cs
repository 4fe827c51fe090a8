// Stand-in for MahApps.Metro.IconPacks (not served by any registry here): only the members SymeNia uses; it does not draw the glyphs.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]
