/*
 * Exercises the video player bindings against folders of PPM frames. One test writes two archive
 * folders, opens the player with its own native callback, lists the archives and plays the first
 * one to the end. The other test calls the private GetBitmap by reflection. Each player test gets
 * a fresh temporary folder, which Dispose deletes after closing the player.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Player = L8VideoPlayer.External;
using pclibCS.External;
using Xunit;

namespace pclibCS.Tests
{
    public class L8VideoPlayerTests : IDisposable
    {
        private delegate void FrameCallback(ELnRet status, int frameIdx, IntPtr frame, int width, int height);

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "l8-archives-" + Guid.NewGuid().ToString("N"));

        private void WriteFrame(string archive, string name, byte red)
        {
            Directory.CreateDirectory(Path.Combine(_folder, archive));
            // A binary PPM image 2 pixels wide and 1 high, maximum value 255, whose two pixels
            // have only the given red, so the callback can read that red back as the frame's first
            // byte.
            var frame = Encoding.ASCII.GetBytes("P6 2 1 255\n").Concat(new byte[] { red, 0, 0, red, 0, 0 }).ToArray();
            File.WriteAllBytes(Path.Combine(_folder, archive, name), frame);
        }

        /// <summary>
        /// Mono's Dispatcher.BeginInvoke is not implemented, so the frames come to this test's own
        /// callback, opened through External.EntryPoints as External.VideoPlayerOpen opens it.
        /// </summary>
        [Fact]
        public void Archives_AreListedAndOneIsPlayed()
        {
            WriteFrame("2024-05-01_lift1", "0001.ppm", 10);
            WriteFrame("2024-05-01_lift1", "0002.ppm", 20);
            WriteFrame("2024-05-02_lift2", "0001.ppm", 30);
            var frames = new List<Tuple<int, int, byte>>();
            var ended = new ManualResetEvent(false);
            FrameCallback callback = (status, index, frame, width, height) =>
            {
                // Only LN_RET_OK carries a frame; any other status ends playback and releases the
                // wait.
                if (status == ELnRet.LN_RET_OK)
                    frames.Add(Tuple.Create(index, width * height, Marshal.ReadByte(frame)));
                else
                    ended.Set();
            };
            Assert.Equal(ELnRet.LN_RET_OK, Player.EntryPoints.VideoPlayerOpen(_folder, Marshal.GetFunctionPointerForDelegate(callback)));

            var archives = Player.VideoPlayerEnumerateArchive();
            Assert.Equal(new[] { "2024-05-01_lift1", "2024-05-02_lift2" }, archives.Select(a => a.name));
            // 34 bytes is the first archive's two files together: 11 header bytes plus 6 pixel
            // bytes, twice.
            Assert.Equal(34u, archives[0].size);

            int count = 0;
            Assert.True(Player.VideoPlayerPlay(archives[0].index, 50, ref count));
            Assert.Equal(2, count);
            Assert.True(ended.WaitOne(5000));
            // Each frame arrives with its index, a pixel count of 2 * 1 = 2, and the red written
            // for it.
            Assert.Equal(new[] { Tuple.Create(0, 2, (byte)10), Tuple.Create(1, 2, (byte)20) }, frames);
            Player.VideoPlayerStop();
            // Keeps the delegate alive while native code may still call its function pointer.
            GC.KeepAlive(callback);
        }

        public void Dispose()
        {
            Player.EntryPoints.VideoPlayerClose();
            Directory.Delete(_folder, true);
        }
    }

    public class L8VideoPlayerFrameTests
    {
        /// <summary>
        /// A 2x2 frame has 6-byte rows, which the bitmap pads to 8 bytes.
        /// </summary>
        [Fact]
        public void Frame_WhoseRowsAreNotWholeWords_KeepsItsPixels()
        {
            var frame = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            var getBitmap = typeof(Player).GetMethod("GetBitmap", BindingFlags.NonPublic | BindingFlags.Static);

            using (var bitmap = (Bitmap)getBitmap.Invoke(null, new object[] { frame, 2, 2 }))
            {
                // Row 1 starts at byte 6 of the frame, so its pixels read back as 7, 8, 9 and 10,
                // 11, 12 in red, green, blue order.
                Assert.Equal(Color.FromArgb(7, 8, 9), bitmap.GetPixel(0, 1));
                Assert.Equal(Color.FromArgb(10, 11, 12), bitmap.GetPixel(1, 1));
            }
        }
    }
}
