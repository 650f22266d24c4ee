/*
 * Holds either an icon or an image as Base64 text in IconData, with IconType recording which kind
 * it is. The setters encode the content and set the type, and each getter decodes only its own
 * kind, returning null for the other kinds.
 */
#region Using

using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

#endregion

namespace CalnoRix.Configuration.Lib.Icons
{
  [DataContract]
  public class IconDescriptor
  {
    public const string ConfigurationCategory = "IconDescriptor";

    /// <summary>
    /// IconType codes: 0 means nothing is stored, 1 an icon, 2 an image.
    /// </summary>
    private const ushort IconType_NOICON = 0;
    private const ushort IconType_ICON = 1;
    private const ushort IconType_IMAGE = 2;

    public IconDescriptor()
    {
    }

    [DataMember]
    [ConfigAttribute]
    public string IconData { get; set;}
    
    [DataMember]
    [ConfigAttribute]
    public ushort IconType {get; set;}


    public Icon GetIcon()
    {

      // Any code other than 0 or 2, not only 1, is decoded as an icon.
      switch (IconType)
      {
        case IconType_NOICON:
        case IconType_IMAGE:
          return null;
        default:
          {
            using (var stream = new MemoryStream(System.Convert.FromBase64String(IconData)))
            {
              return new Icon(stream);
            }
          }
      }
    }
    public void SetIcon(Icon icon)
    {
      using (var memoryStream = new MemoryStream())
      {
        icon.Save(memoryStream);
        IconData = System.Convert.ToBase64String(memoryStream.ToArray());
      }
      // Set only after encoding succeeds, so a failed Save leaves both properties unchanged.
      IconType=IconType_ICON;
    }

    public Image GetImage()
    {
      // Any code other than 0 or 1 is decoded as an image.
      switch (IconType)
      {
        case IconType_NOICON:
        case IconType_ICON:
          return null;
        default:
          {
            using (var stream = new MemoryStream(System.Convert.FromBase64String(IconData)))
            {
              return Image.FromStream(stream, true);
            }
          }
      }
    }
    public void SetImage(Image img)
    {
      using (var memoryStream = new MemoryStream())
      {
        // Saving in RawFormat keeps the image's own encoding.
        img.Save(memoryStream, img.RawFormat);
        IconData = System.Convert.ToBase64String(memoryStream.ToArray());
      }
      IconType = IconType_IMAGE;
    }
  }
}
