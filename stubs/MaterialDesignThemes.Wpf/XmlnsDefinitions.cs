// Stand-in for MaterialDesignThemes.Wpf (not served by any registry here): only the members SymeNia uses; it adds no theme or styling.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
