/*
 * XAML markup extension that turns its Source, which can be given as element content, into an
 * embedded-resource image, or null when unset.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlexaSkills
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { set; get; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            var imageSource = ImageSource.FromResource(Source);

            return imageSource;
        }
    }
}
