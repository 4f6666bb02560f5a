/*
 * Tests the skin system: schema names localized through SkinStrings, CvtSkinDecoder turning skin
 * items into values, SkinManager storing the current key, and SkinDescriptor applying skin items
 * to element properties. A new SkinManager picks up the stored key once it joins the window's
 * tree. LateSkinApp returns whatever Location holds as SkinDataLocation, so a test can start the
 * app with no location and set one later.
 */
using System;
using System.Linq;
using System.Reflection;
using Ellaza.Framework.Common.Controls.CtrSkins;
using Ellaza.Framework.Common.Controls.CtrSkins.Models;
using Ellaza.Framework.Common.Localization;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class SkinStrings : LocalizedResourcesBase
    {
        public SkinStrings()
            : base("SkinStrings")
        {
        }
    }

    public class LateSkinApp : TestApp
    {
        public string Location;

        public override string SkinDataLocation
        {
            get { return Location; }
        }
    }

    public class SkinTests
    {
        [Fact]
        public void SkinDataIsLoadedWithLocalizedNames()
        {
            TestHost.Start<TestApp>();

            // Display names come back localized, in schema order.
            Assert.Equal(new[] { "Daylight theme", "Night theme" }, SkinDataContainer.Instance.Schemas.Select(schema => schema.DisplayName));
        }

        [Fact]
        public void SkinDecoderTurnsItemsIntoResources()
        {
            LateSkinApp app = TestHost.Start<LateSkinApp>();
            // Clears the private static m_Instance of SkinDataContainer through reflection, so the
            // lookups below do not reuse an instance made before Location was set.
            typeof(SkinDataContainer).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var decoder = new CvtSkinDecoder();
            // The schema key is passed as the value and the item key as the converter parameter.
            Func<string, string, object> decode = (schema, item) => decoder.Convert(schema, null, item, null);
            // With Location still null, decoding gives null.
            Assert.Null(decode("Night", "Title"));

            app.Location = "Skins.xml";
            // The Shared item resolves to this app resource.
            app.Resources["SharedBrush"] = "shared";

            // Items decode by kind: a color into a SolidColorBrush whose green channel is 120,
            // image paths into a BitmapImage or an ImageBrush over one, plain text, a Uri, and an
            // app resource.
            Assert.Equal(120, ((SolidColorBrush)decode("Default", "Accent")).Color.G);
            Assert.Equal("ms-appx:///Assets/night.png", ((BitmapImage)decode("Night", "Logo")).UriSource.OriginalString);
            Assert.Equal("ms-appx:///Assets/stars.png", ((BitmapImage)((ImageBrush)decode("Night", "Backdrop")).ImageSource).UriSource.OriginalString);
            Assert.Equal("Moonlight", decode("Night", "Title"));
            Assert.Equal(new Uri("http://example.invalid/night"), decode("Night", "Home"));
            Assert.Equal("shared", decode("Night", "Shared"));
            // An unknown schema falls back to the Default title, while an unknown item gives null.
            Assert.Equal("Daylight", decode("Unknown", "Title"));
            Assert.Null(decode("Night", "Unknown"));
        }

        [Fact]
        public void SkinManagerSavesItsKeyAndANewOnePicksItUp()
        {
            var manager = ControlTests.Show(new SkinManager());
            int changes = 0;
            manager.CurrentSkinKeyChanged += (sender, e) => changes++;

            // Setting the key raises CurrentSkinKeyChanged once and makes the static
            // GetCurrentSkinKey return it.
            manager.CurrentSkinKey = "Night";
            Assert.Equal(1, changes);
            Assert.Equal("Night", SkinManager.GetCurrentSkinKey());

            // A new manager starts at Default and takes up the stored Night only once it joins the
            // window's tree.
            var next = new SkinManager();
            Assert.Equal("Default", next.CurrentSkinKey);
            ((StackPanel)(Window.Current.Content = new StackPanel())).Children.Add(next);
            Assert.Equal("Night", next.CurrentSkinKey);
        }

        [Fact]
        public void SkinDescriptorSetsItsPropertiesFromTheCurrentSkin()
        {
            var manager = new SkinManager();
            var title = new TextBlock();
            var descriptor = new SkinDescriptor();
            descriptor.PropertyDescriptors.Add(new SkinPropertyDescriptor { PropertyName = "Text", SkinItemKey = "Title" });
            SkinManager.SetSkinDescriptor(title, descriptor);
            var view = new UserControl { Content = new StackPanel { Children = { title } } };
            // The manager is reached as a resource of an ancestor. Once shown, the descriptor
            // holds that manager and Text gets the Default title.
            view.Resources["Skins"] = manager;

            ControlTests.Show(view);
            Assert.Same(manager, descriptor.SkinManager);
            Assert.Equal("Daylight", title.Text);

            // Changing the skin key updates the described property at once.
            manager.CurrentSkinKey = "Night";
            Assert.Equal("Moonlight", title.Text);

            // Setting the attached property to null clears the descriptor.
            title.SetValue(SkinManager.SkinDescriptorProperty, null);
            Assert.Null(SkinManager.GetSkinDescriptor(title));
        }
    }
}
