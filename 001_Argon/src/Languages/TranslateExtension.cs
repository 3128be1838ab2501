/*
 * XAML markup extension that uses Text as a resource key and returns the string for the culture
 * reported by the multilingual plugin, falling back to the key itself.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Argon.Languages
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "Argon.Languages.AppResources";

        /// <summary>
        /// Lazy defers building the resource manager until the first lookup and shares it across
        /// all instances.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key yields an empty string, not null.
            if (Text == null)
                return "";

            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            string translation = resmgr.Value.GetString(Text, ci);
            if (translation == null)
            {
                translation = Text; // returns the key, which gets displayed to the user
            }
            return translation;
        }
    }
}
