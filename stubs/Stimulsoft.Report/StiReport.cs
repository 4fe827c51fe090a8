// Stand-in for Stimulsoft Reports.WPF (not served by any registry here): only the members SymeNia uses.
// A template (.mrt) here is a small XML file:
//   <StiReport Title="..."><DataSource Name="..." Caption="..."/>...</StiReport>
// The preview shows the data sources the template names, in the template's order, each in a grid under its
// caption (Caption, or Name when there is none). Data registered under a name the template does not hold is
// ignored; a named source with no data, or with null, shows an empty grid. No report layout is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        private readonly List<TemplateSource> templateSources = new List<TemplateSource>();
        private readonly Dictionary<string, object> registeredData = new Dictionary<string, object>();
        private string templateText = "";
        private string title = "";

        // Reads the template; a missing, unreadable or malformed file throws.
        public void Load(string path)
        {
            string text = File.ReadAllText(path);
            XElement root = XDocument.Parse(text).Root;
            if (root.Name.LocalName != "StiReport")
            {
                throw new InvalidDataException("The report template has no StiReport root element: " + path);
            }

            List<TemplateSource> sources = new List<TemplateSource>();
            foreach (XElement element in root.Elements("DataSource"))
            {
                string name = (string)element.Attribute("Name");
                if (string.IsNullOrEmpty(name))
                {
                    throw new InvalidDataException("A DataSource of the report template has no Name: " + path);
                }
                string caption = (string)element.Attribute("Caption");
                sources.Add(new TemplateSource(name, string.IsNullOrEmpty(caption) ? name : caption));
            }

            templateText = text;
            title = (string)root.Attribute("Title") ?? "";
            templateSources.Clear();
            templateSources.AddRange(sources);
        }

        // Registers a list (IEnumerable) or a single object under a data source name.
        public void RegData(string name, object data)
        {
            registeredData[name] = data;
        }

        // Shows the registered data of the template's sources in a preview window.
        public void ShowWithWpf()
        {
            Grid grid = new Grid();
            grid.Margin = new Thickness(8);
            foreach (TemplateSource source in templateSources)
            {
                TextBlock caption = new TextBlock();
                caption.Text = source.Caption;
                caption.FontWeight = FontWeights.Bold;
                caption.Margin = new Thickness(0, 8, 0, 4);
                AddRow(grid, caption, GridLength.Auto);

                DataGrid dataGrid = new DataGrid();
                dataGrid.IsReadOnly = true;
                dataGrid.AutoGenerateColumns = true;
                dataGrid.AutoGeneratingColumn += OnAutoGeneratingColumn;
                object data;
                registeredData.TryGetValue(source.Name, out data);
                dataGrid.ItemsSource = ToRows(data);
                AddRow(grid, dataGrid, new GridLength(1, GridUnitType.Star));
            }

            Window window = new Window();
            window.Title = title;
            window.FlowDirection = FlowDirection.RightToLeft;
            window.Width = 1000;
            window.Height = 700;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Content = grid;
            window.ShowDialog();
        }

        // Shows the loaded template text, read-only.
        public void DesignWithWpf()
        {
            TextBox textBox = new TextBox();
            textBox.Text = templateText;
            textBox.IsReadOnly = true;
            textBox.FlowDirection = FlowDirection.LeftToRight;
            textBox.FontFamily = new FontFamily("Consolas");
            textBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            Window window = new Window();
            window.Title = title;
            window.FlowDirection = FlowDirection.RightToLeft;
            window.Width = 800;
            window.Height = 600;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Content = textBox;
            window.ShowDialog();
        }

        private static void AddRow(Grid grid, UIElement element, GridLength height)
        {
            RowDefinition row = new RowDefinition();
            row.Height = height;
            grid.RowDefinitions.Add(row);
            Grid.SetRow(element, grid.RowDefinitions.Count - 1);
            grid.Children.Add(element);
        }

        // A list is shown as it is; a single object becomes a one-row array of its own type, so that the grid
        // finds its properties.
        private static IEnumerable ToRows(object data)
        {
            if (data == null)
            {
                return null;
            }
            IEnumerable list = data as IEnumerable;
            if (list != null)
            {
                return list;
            }
            Array row = Array.CreateInstance(data.GetType(), 1);
            row.SetValue(data, 0);
            return row;
        }

        // Headers come from the [DisplayName] of the view-model properties, or their names when there is none.
        private static void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            PropertyDescriptor property = e.PropertyDescriptor as PropertyDescriptor;
            if (property != null)
            {
                e.Column.Header = property.DisplayName;
            }
        }

        private class TemplateSource
        {
            public TemplateSource(string name, string caption)
            {
                Name = name;
                Caption = caption;
            }

            public string Name { get; private set; }

            public string Caption { get; private set; }
        }
    }
}
