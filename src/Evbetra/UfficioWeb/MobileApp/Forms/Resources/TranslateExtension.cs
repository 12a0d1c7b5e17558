using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Resources
{
    /// <summary>
    /// XAML markup extension: {resources:Translate Key} gives the LangRes text of Key.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return LangRes.ResourceManager.GetString(Text, LangRes.Culture);
        }
    }
}
