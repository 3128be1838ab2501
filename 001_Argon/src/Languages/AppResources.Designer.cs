using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Argon.Languages
{
    /// <summary>
    /// Strongly typed access to Languages/AppResources.resx, as the ResX designer writes it.
    /// </summary>
    public class AppResources
    {
        static ResourceManager resourceManager;

        /// <summary>
        /// The same resource that TranslateExtension loads, built once on first use.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("Argon.Languages.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// Culture used by the properties below; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Accedi => ResourceManager.GetString("Accedi", Culture);

        public static string Entra => ResourceManager.GetString("Entra", Culture);

        public static string Registrati => ResourceManager.GetString("Registrati", Culture);
    }
}
