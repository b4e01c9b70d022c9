/*
 * Round-trips a lift map image cache through XmlSerializer. It then checks that each zoom level's
 * image is found only while its stored location matches the lift's last address.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace ServerViewModelLib.Tests
{
    /// <summary>
    /// The lift-map image cache that LiftDetailViewModel and the Communicator's map keep in an XML
    /// index beside the images.
    /// </summary>
    public class LiftMapImageTests
    {
        [Fact]
        public void ImageCache_WrittenAndReadBack_FindsTheImageOnlyForTheSameAddress()
        {
            var storage = new LiftMapImageStorage();
            var image = new LiftMapImage { Id = 7, LastAddress = "Main street 1" };
            image.ZoomImageLocation.Add(14, new ImageLocationPair { Image = "a.png", Location = "Main street 1" });
            image.ZoomImageLocation.Add(16, new ImageLocationPair { Image = "b.png", Location = "Old street 2" });
            storage.LiftImages.Add(image);

            var serializer = new XmlSerializer(typeof(LiftMapImageStorage));
            var stream = new MemoryStream();
            serializer.Serialize(stream, storage);
            stream.Position = 0;
            var read = ((LiftMapImageStorage)serializer.Deserialize(stream)).LiftImages.Single(x => x.Id == 7);

            // Both zoom levels survive the round trip, in the order they were added.
            Assert.Equal(new[] { 14, 16 }, read.ZoomImageLocation.Keys.ToArray());
            var folder = Path.Combine(Path.GetTempPath(), "maps");
            // The expected path joins the folder and the file with a backslash, whatever the
            // platform's separator is.
            Assert.Equal(folder + "\\a.png", read.GetImageUri(folder, 14).OriginalString);
            // Level 16 is stored, but for Old street 2 rather than the last address, so no image
            // is returned.
            Assert.Null(read.GetImageUri(folder, 16));
            // Level 15 has no entry at all.
            Assert.Null(read.GetImageUri(folder, 15));
            Assert.Equal(15, read.LastZoomLevel);
        }
    }
}
