using Xamarin.Forms.Xaml;

// Every XAML file is compiled by XamlC, also those whose code-behind lacks the attribute.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
