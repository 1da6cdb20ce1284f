using System.Windows;

// The default styles of the grid's controls live in Themes/Generic.xaml of this assembly; there
// are no system-specific theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
