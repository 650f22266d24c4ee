/*
 * Converts between base64 strings and System.Drawing images in both directions, and returns null
 * when given null.
 */
using System;
using System.Drawing;
using System.IO;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    public static class ImageExtensions
    {
        public static Image ConvertFromBase64ToImage(this string imageBase64)
        {
            if (imageBase64 == null) return null;

            using (var ms = new MemoryStream(Convert.FromBase64String(imageBase64)))
            {
                return Image.FromStream(ms, true);
            }
        }

        public static string ConvertFromImageToBase64(this Image image)
        {
            if (image == null) return null;

            using (var ms = new MemoryStream())
            {
                // Saving with the image's RawFormat keeps its original encoding instead of
                // re-encoding to a fixed format before the bytes are base64-encoded.
                image.Save(ms, image.RawFormat);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
