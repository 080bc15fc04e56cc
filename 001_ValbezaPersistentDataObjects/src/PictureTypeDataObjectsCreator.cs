/*
 * Creates picture data objects for PNG or JPG files from a path. Both public methods go through
 * one private builder, which turns the path into a Uri, tags the object with the image type and
 * attaches a type-specific item that links back to its owner. The JPG method then sets the quality
 * on that item.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using Controls.Core;
    using Controls.Core.MC14Conversion;
    using PersistentData;
    using Serialization;

    public static class PictureTypeDataObjectsCreator
    {
        public static pictureType CreatePNGPictureDataObject(string path) 
        { 
            return CreatePictureDataObject(ItemChoiceType.png, path); 
        }

        private static pictureType CreatePictureDataObject(ItemChoiceType imageType, string path)
        {
            // The Uri constructor throws UriFormatException for a relative or malformed path, so
            // callers must pass an absolute path or URI.
            Uri pictureUri = new Uri(path);
            pictureType pictureDataObject = new pictureType(pictureUri) { ItemElementName = imageType };
            pictureDataObject.Item = imageType == ItemChoiceType.jpg ? (object)new pictureTypeJpg{ S11NProvider = pictureDataObject } 
                                                                     : new basePictureType(){ S11NProvider = pictureDataObject };
            return pictureDataObject;
        }

        public static pictureType CreateJPGPictureDataObject(string path, int quality)
        {
            pictureType pictureDataObject = CreatePictureDataObject(ItemChoiceType.jpg, path);
            pictureTypeJpg pictureJpgDataObject = pictureDataObject.Item as pictureTypeJpg;
            if (pictureJpgDataObject == null)
            {
                DebugTools.DevAssert(false, "Incorrect type of picture created");
            }
            else
            {
                pictureJpgDataObject.quality = quality.ToString();
            }
            return pictureDataObject;
        }
     }    
}
