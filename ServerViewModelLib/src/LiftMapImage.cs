/*
 * Remembers which image was saved for which location at each zoom level, and builds an image URI
 * for a zoom level only when that image belongs to the current LastAddress.
 */
using System;

namespace ServerViewModelLib
{    
    [Serializable]
    public class LiftMapImage
    {
        public LiftMapImage()
        {
            ZoomImageLocation = new SerializableDictionary<int, ImageLocationPair>();
        }

        public uint Id { get; set; }
        public string LastAddress { get; set; }
        public SerializableDictionary<int, ImageLocationPair> ZoomImageLocation { get; set; }
        public int LastZoomLevel { get; set; }

        /// <summary>
        /// Records the zoom level even when no URI results. Returns null if the level is missing or
        /// its Location differs from LastAddress; otherwise it joins basePath and Image with a
        /// backslash.
        /// </summary>
        public Uri GetImageUri(string basePath, int zoomLevel)
        {
            LastZoomLevel = zoomLevel;
            ImageLocationPair iPair;
            ZoomImageLocation.TryGetValue(zoomLevel, out iPair);
            Uri result = null;
            if (iPair != null && LastAddress == iPair.Location)
                result = new Uri(basePath + "\\" + iPair.Image);
            return result;
        }
    }

    [Serializable]
    public class ImageLocationPair
    {
        public string Image { get; set; }
        public string Location { get; set; }

        public ImageLocationPair()
        {
        }
    }
}
