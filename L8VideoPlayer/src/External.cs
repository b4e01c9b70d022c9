/*
 * Wraps the native video player library so WPF code can open a directory of recorded archives,
 * list them, control playback and receive decoded frames as bitmaps. VideoPlayerOpen stores the
 * caller's dispatcher and callback in static fields and hands the native side a pointer to the
 * private clbk. For each delivered frame, clbk copies the pixels, builds a Bitmap through
 * GetBitmap and posts it to the dispatcher thread. The playback wrappers turn each native status
 * code into a Boolean that is true only for LN_RET_OK. Because all state is static, one callback
 * and dispatcher are held at a time, and a later open replaces them.
 */
using pclibCS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Drawing;

namespace L8VideoPlayer
{
    public static class External
    {
        /// <summary>
        /// Raw P/Invoke declarations using the cdecl convention; every entry point except TraceInit
        /// returns the library's ELnRet status.
        /// </summary>
        public static class EntryPoints
        {
            public const string _dllName = "l8_video_player.dll";

            /// <summary>
            /// The directory is marshalled as a null-terminated ANSI string, and frame_clbk must
            /// point at a delegate that stays alive as long as the library may call it.
            /// </summary>
            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_open")]
            public static extern pclibCS.External.ELnRet VideoPlayerOpen([MarshalAs(UnmanagedType.LPStr)]string dirpath, IntPtr frame_clbk);

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_close")]
            public static extern pclibCS.External.ELnRet VideoPlayerClose();

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_get_archive_first")]
            public static extern pclibCS.External.ELnRet VideoPlayerGetArchiveFirst(IntPtr arch);

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_get_archive_next")]
            public static extern pclibCS.External.ELnRet VideoPlayerGetArchiveNext(IntPtr arch);

            /// <summary>
            /// frames is passed by reference, so the native side can write back into the caller's
            /// variable.
            /// </summary>
            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_play")]
            public static extern pclibCS.External.ELnRet VideoPlayerPlay(int arch_index, int fps, ref int frames);

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_stop")]
            public static extern pclibCS.External.ELnRet VideoPlayerStop();

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_pause")]
            public static extern pclibCS.External.ELnRet VideoPlayerPause();

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_resume")]
            public static extern pclibCS.External.ELnRet VideoPlayerResume();

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_seek")]
            public static extern pclibCS.External.ELnRet VideoPlayerSeek(LN_VIDEO_SEEK_TYPE_E type, int offset);

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_trace_init")]
            public static extern void TraceInit();

            [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "l8_video_player_set_fps")]
            public static extern pclibCS.External.ELnRet VideoPlayerSetFps(int fps);
        }

        /// <summary>
        /// Passed to the native seek call as its integer value, so the implicit numbering 0, 1, 2
        /// has to match the native enumeration.
        /// </summary>
        public enum LN_VIDEO_SEEK_TYPE_E
        {
            LN_VIDEO_SEEK_TYPE_BEGIN,
            LN_VIDEO_SEEK_TYPE_END,
            LN_VIDEO_SEEK_TYPE_OFFSET,
        }

        /// <summary>
        /// Declared as a class with sequential layout so Marshal.PtrToStructure can fill an
        /// existing instance; name is an inline 32-byte ANSI buffer, not a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class LN_VIDEO_ARCHIVE_S
        {
            public Int32 index;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String name;
            public Int64 created_time;
            public UInt32 size;
        }

        public delegate void VideoPlayerCallback(Bitmap bitmap, int frame);

        /// <summary>
        /// Native-side signature of the frame callback; frame points at width times height packed
        /// 3-byte pixels.
        /// </summary>
        private delegate void VideoPlayerCallbackFunc(pclibCS.External.ELnRet status, int frameIdx, IntPtr frame, int width, int height);

        /// <summary>
        /// Held in a static field so the delegate behind the function pointer given to the native
        /// library is not garbage-collected while the library can still call it.
        /// </summary>
        private static VideoPlayerCallbackFunc _clbk;
        
        private static VideoPlayerCallback _callback;
        private static Dispatcher _dispatcher;

        static External()
        {
            // Created once, so every VideoPlayerOpen hands out a pointer to the same delegate
            // instance.
            _clbk = new VideoPlayerCallbackFunc(clbk);
        }

        /// <summary>
        /// Converts a packed 3-byte-per-pixel frame into a 24bpp GDI+ Bitmap. The loop first
        /// exchanges the first and third byte of every pixel, modifying the caller's array in
        /// place; a trailing partial pixel is left untouched.
        /// </summary>
        private static Bitmap GetBitmap(byte[] frame, int height, int width)
        {
            Bitmap image, bitmap;
            //Swip R and B color
            for (int i = 0; i <= frame.Length - 3; i += 3)
            {
                byte tmp = frame[i];
                frame[i] = frame[i + 2];
                frame[i + 2] = tmp;
            }
            using (MemoryStream ms = new MemoryStream(frame))
            {
                image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
                // LockBits exposes the bitmap's pixel memory until UnlockBits is called, so every
                // row copy must finish before that call.
                System.Drawing.Imaging.BitmapData bitmapData = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
                IntPtr ptr = bitmapData.Scan0;
                // GDI+ pads each row to Stride, a multiple of 4 bytes, so rows are copied one at a
                // time; for width 10 a source row holds 30 bytes while a bitmap row is 32, so row
                // 2 starts at offset 60 in frame but 64 bytes past Scan0.
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(frame, y * width * 3, new IntPtr(ptr.ToInt64() + (long)y * bitmapData.Stride), width * 3);
                }
                image.UnlockBits(bitmapData);
            }

            Rectangle cloneRect = new Rectangle(0, 0, width, height);
            bitmap = new Bitmap(cloneRect.Width, cloneRect.Height);

            using (Graphics gr = Graphics.FromImage(bitmap))
            {
                gr.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), cloneRect, GraphicsUnit.Pixel);
            }

            bitmap.Dispose();
            return image;
        }

        /// <summary>
        /// Called by the native library, possibly on a thread other than the dispatcher's; frames
        /// whose status is not LN_RET_OK are dropped without notice.
        /// </summary>
        private static void clbk(pclibCS.External.ELnRet status, int frameIdx, IntPtr frame, int width, int height)
        {
            if (status == pclibCS.External.ELnRet.LN_RET_OK)
            {
                // The frame is copied into a managed array before returning to native code, and
                // the size assumes no row padding, so 640x480 gives 921600 bytes.
                byte[] tmp = new byte[width * height * 3];
                Marshal.Copy(frame, tmp, 0, tmp.Length);
                // BeginInvoke queues the user callback on the dispatcher thread and returns at
                // once, so the native thread does not wait for the UI; the bitmap itself is built
                // here, on the calling thread.
                _dispatcher.BeginInvoke(_callback, GetBitmap(tmp, height, width), frameIdx);
            }
        }

        /// <summary>
        /// Returns false without throwing when the directory is missing, even if callback or
        /// dispatcher is null, because the null checks run only for an existing directory.
        /// </summary>
        public static bool VideoPlayerOpen(Dispatcher dispatcher, String directory, VideoPlayerCallback callback)
        {
            if (!System.IO.Directory.Exists(directory))
            {
                return false;
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Both fields are set before the native open so that clbk already has them if the
            // library delivers a frame right away.
            _callback = callback;
            _dispatcher = dispatcher;

            return EntryPoints.VideoPlayerOpen(directory, Marshal.GetFunctionPointerForDelegate(_clbk)) == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerPlay(int archIndex, int fps, ref int frames)
        {
            return EntryPoints.VideoPlayerPlay(archIndex, fps, ref frames) == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerPause()
        {
            return EntryPoints.VideoPlayerPause() == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerStop()
        {
            return EntryPoints.VideoPlayerStop() == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerSeek(LN_VIDEO_SEEK_TYPE_E seekType, int offset)
        {
            return EntryPoints.VideoPlayerSeek(seekType, offset) == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerResume()
        {
            return EntryPoints.VideoPlayerResume() == pclibCS.External.ELnRet.LN_RET_OK;
        }

        public static Boolean VideoPlayerSetFps(int fps)
        {
            return EntryPoints.VideoPlayerSetFps(fps) == pclibCS.External.ELnRet.LN_RET_OK;
        }

        /// <summary>
        /// Returns null when the first query fails but a list otherwise, so callers must handle the
        /// two cases differently.
        /// </summary>
        public static List<LN_VIDEO_ARCHIVE_S> VideoPlayerEnumerateArchive()
        {
            List<LN_VIDEO_ARCHIVE_S> listArch = new List<LN_VIDEO_ARCHIVE_S>();
            // One unmanaged buffer sized to the marshalled struct is reused for every query, and
            // each result is copied into a new managed object.
            IntPtr arch = Marshal.AllocHGlobal(Marshal.SizeOf(new LN_VIDEO_ARCHIVE_S()));
            if (EntryPoints.VideoPlayerGetArchiveFirst(arch) == pclibCS.External.ELnRet.LN_RET_OK)
            {
                LN_VIDEO_ARCHIVE_S data = new LN_VIDEO_ARCHIVE_S();
                Marshal.PtrToStructure(arch, data);
                listArch.Add(data);
                // Iteration ends at the first status from the native iterator that is not
                // LN_RET_OK.
                while (EntryPoints.VideoPlayerGetArchiveNext(arch) == pclibCS.External.ELnRet.LN_RET_OK && arch != IntPtr.Zero)
                {
                    LN_VIDEO_ARCHIVE_S tmp = new LN_VIDEO_ARCHIVE_S();
                    Marshal.PtrToStructure(arch, tmp);
                    listArch.Add(tmp);
                }
                Marshal.FreeHGlobal(arch);
                return listArch;
            }
            else
            {
                Marshal.FreeHGlobal(arch);
                return null;
            }
        }
    }
}
