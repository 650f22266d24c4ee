using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CalnoRix.Configuration.Lib.Icons;
using CalnoRix.ZalriVio.Store.Domain;
using Xunit;

namespace CalnoRix.Tests.Store
{
    [Collection("Windows Forms")]
    public class SBADescriptorImageTests
    {
        [Fact]
        public void AnImageSetOnOneDescriptorIsReadBackFromItsIconByAnother()
        {
            var stream = new MemoryStream();
            new Bitmap(3, 2).Save(stream, ImageFormat.Png);
            var source = new SBADescriptor();
            source.SetImage(Image.FromStream(stream));

            var copy = new SBADescriptor { Icon = source.Icon };

            Assert.Equal((ushort)IconType.PNG, copy.Icon.IconType);
            Assert.Equal(new Size(3, 2), copy.GetImage().Size);
        }

        [Fact]
        public void AnIconThatIsNoPngImageGivesNoImage()
        {
            var descriptor = new SBADescriptor { Icon = new IconDescriptor { IconType = (ushort)IconType.Icon, IconData = "AA==" } };

            Assert.Null(descriptor.GetImage());
        }
    }
}
