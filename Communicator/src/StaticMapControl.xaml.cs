/*
 * Shows a road map image for a location, taken either from an on-disk PNG cache or from the
 * imagery REST service. Changes to Zoom, Address or Geocode, and leaving shift mode, all go to
 * updateImage. That method posts work to the dispatcher, which builds a BitmapImage from a cached
 * file or from a web URI. Web images are registered in the static _maps table, so the static
 * download handlers can find the owning control, save the PNG and rewrite the XML index. The
 * constructor loads that index and, once per process, deletes unreferenced files from the cache
 * folder. _currentLiftMapImage is only assigned when Id changes, and the loader reads it, so Id
 * must change before a location load runs.
 */
using AppLib.ModalDialogs;
using AppLib.Settings;
using NLog;
using ServerViewModelLib;
using SharedStrings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace Communicator
{
    /// <summary>
    /// Interaction logic for StaticMapControl.xaml
    /// </summary>
    /// 
    public partial class StaticMapControl : UserControl
    {
        /// <summary>
        /// Slider bounds, applied in the constructor. The Zoom property itself is not clamped by
        /// this class.
        /// </summary>
        private const int ZOOM_MIN = 4;
        private const int ZOOM_MAX = 19;
        /// <summary>
        /// Name of the XML index file. It sits in the app path, not in the image folder, so the
        /// orphan cleanup never sees it.
        /// </summary>
        private const string _mapsConfigFile = ("liftmaps.xml");
        private string _mapsFolderPath;
        private string _mapsConfigFileFullPath;
        private const string _mapsFolderName = "liftmaps";

        private string _appPath;

        /// <summary>
        /// Index of cached images for every Id. Each control deserializes its own copy, and
        /// SerializeLiftMaps writes that whole copy back to the file.
        /// </summary>
        private LiftMapImageStorage _mapStorage;
        /// <summary>
        /// Entry for the current Id, looked up or created in IdChanged.
        /// </summary>
        private LiftMapImage _currentLiftMapImage;

        public string _Address;
        public string _Geocode;

        /// <summary>
        /// Counts non-null Address/Geocode changes so that a load happens only on every second one.
        /// See LocationUpdateCompleted.
        /// </summary>
        private int _locationUpdateCount;

        public int _Zoom;

        /// <summary>
        /// Requested image size in pixels, sent as mapSize. It is 600×600 unless Sizeable lets
        /// OnRenderSizeChanged copy the rendered size.
        /// </summary>
        public System.Drawing.Size _Size;

        /// <summary>
        /// Set once an image has been assigned. Until then, size changes do not trigger a reload.
        /// </summary>
        private bool _firstDownloadReady = false;

        private bool _isInShift;
        
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Links a pending BitmapImage to its control, because the static download handlers only
        /// receive the image. Entries are removed on completion or failure, and all of them by
        /// Release.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<BitmapImage, StaticMapControl> _maps = new System.Collections.Generic.Dictionary<BitmapImage, StaticMapControl>();
        /// <summary>
        /// Process-wide flag, so the orphan-file cleanup runs only for the first control
        /// constructed.
        /// </summary>
        private static bool _mapFilesConsistenceChecked = false;

        /// <summary>
        /// Default zoom is 11. Every change syncs the slider and reloads the image.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
        DependencyProperty.Register("Zoom", typeof(int), typeof(StaticMapControl), new UIPropertyMetadata(11, ZoomChanged));

        public static readonly DependencyProperty HideZoomProperty =
        DependencyProperty.Register("HideZoom", typeof(bool), typeof(StaticMapControl), new PropertyMetadata(false, HideZoomChanged));

        public static readonly DependencyProperty AddressProperty =
        DependencyProperty.Register("Address", typeof(string), typeof(StaticMapControl), new UIPropertyMetadata(AddressChanged));

        /// <summary>
        /// Selects which cache entry the control reads and writes.
        /// </summary>
        public static readonly DependencyProperty IdProperty =
        DependencyProperty.Register("Id", typeof(uint), typeof(StaticMapControl), new UIPropertyMetadata(IdChanged));

        public static readonly DependencyProperty GeocodeProperty =
        DependencyProperty.Register("Geocode", typeof(string), typeof(StaticMapControl), new UIPropertyMetadata(GeocodeChanged));

        public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(StaticMapControl), new UIPropertyMetadata(NameChanged));
        
        public static readonly DependencyProperty ApiKeyProperty =
        DependencyProperty.Register("ApiKey", typeof(string), typeof(StaticMapControl), new UIPropertyMetadata(ApiKeyChanged));

        static int ctx = 0;

        /// <summary>
        /// Last web URI built for a load. It is set even when a cached file ends up being shown.
        /// </summary>
        public System.Uri MapUri { get; set; }

        public bool Sizeable { get; set; }

        /// <summary>
        /// If InitializeComponent throws, the exception is only written to the console and
        /// construction continues.
        /// </summary>
        public StaticMapControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception exc)
            {
                Console.WriteLine("{0}", exc.ToString());
            }

            _Size = new System.Drawing.Size(600, 600);
            Sizeable = false;

            this.slider.Minimum = ZOOM_MIN;
            this.slider.Maximum = ZOOM_MAX;
            this.slider.Value = this.Zoom;

            // The folder is created before the consistency check because Directory.EnumerateFiles
            // throws on a missing directory. Deserialization must come before the check, since it
            // looks file names up in _mapStorage.
            _appPath = CommonSettings.ProgramConfigCompanyAndProductAndAppPath;
            _mapsConfigFileFullPath = Path.Combine(_appPath, _mapsConfigFile);
            _mapsFolderPath = System.IO.Path.Combine(_appPath, _mapsFolderName);

            CheckImagesFolder();

            DeserializeLiftMaps();
            CheckingLiftMapsConsistence();
        }

        /// <summary>
        /// After clearing, pending downloads find no owner, so their handlers neither save files
        /// nor update the UI.
        /// </summary>
        public static void Release()
        {
            StaticMapControl._maps.Clear();
        }

        public int Zoom
        {
            get { return (int)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public bool HideZoom
        {
            get { return (bool)GetValue(HideZoomProperty); }
            set { SetValue(HideZoomProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public uint Id
        {
            get { return (uint)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public string Geocode
        {
            get { return (string)GetValue(GeocodeProperty); }
            set { SetValue(GeocodeProperty, value); }
        }

        public string IntercomName
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string ApiKey
        {
            get { return (string)GetValue(ApiKeyProperty); }
            set { SetValue(ApiKeyProperty, value); }
        }

        public bool IsInShift
        {
            get 
            { 
                return _isInShift;
            }

            // Only the change to false reloads the image. Setting true merely records the state,
            // and setting the same value does nothing.
            set
            {
                if (_isInShift != value)
                {
                    _isInShift = value;
                    if (IsInShift == false)
                    {
                        StaticMapControl.updateImage(this);
                    }
                }
            }
        }

        /// <summary>
        /// Increments the counter and wraps it to 0 at 2, returning true only on the wrap. Trace:
        /// 0→1 gives false, then 1→2→0 gives true. A pair of Address and Geocode changes therefore
        /// causes one load, on the second change.
        /// </summary>
        private static bool LocationUpdateCompleted(ref StaticMapControl mapControl)
        {
            mapControl._locationUpdateCount += 1;

            if (mapControl._locationUpdateCount >= 2)
            {
                mapControl._locationUpdateCount = 0;
            }

            return mapControl._locationUpdateCount == 0;
        }

        /// <summary>
        /// Setting slider.Value raises slider_ValueChanged, which writes the same value back to
        /// Zoom. An unchanged dependency property value raises no further callback, so the two do
        /// not loop.
        /// </summary>
        static void ZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StaticMapControl map = d as StaticMapControl;
            map.slider.Value = (int)e.NewValue;
            map.slider.ToolTip = string.Format("{0}: {1}", SharedStrings.Resources.Server_LiftDetailView_ZoomLevel, e.NewValue);
            map._Zoom = (int)e.NewValue;
            updateImage(map);
        }

        static void HideZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as StaticMapControl).slider.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// A null value returns early and is not counted toward the pair.
        /// </summary>
        static void AddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            StaticMapControl map = d as StaticMapControl;
            map._Address = (string)e.NewValue;

            if (LocationUpdateCompleted(ref map))
            {
                updateImage(map);
            }
        }

        static void GeocodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            StaticMapControl map = d as StaticMapControl;
            map._Geocode = (string)e.NewValue;

            if (LocationUpdateCompleted(ref map))
            {
                updateImage(map);
            }
        }

        static void ApiKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            else
            {
                StaticMapControl map = d as StaticMapControl;
                if (map.ApiKey == null)
                {
                    map.ApiKey = (string)e.NewValue;
                }
            }
        }

        static void NameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            else
            {
                StaticMapControl map = d as StaticMapControl;
                if (map.IntercomName ==null)
                {
                    map.IntercomName = (string)e.NewValue;
                }
            }
        }

        /// <summary>
        /// SingleOrDefault throws if the index holds several entries with this Id. A missing entry
        /// is created with the current zoom and added to storage, but it is only written to disk on
        /// the next SerializeLiftMaps.
        /// </summary>
        static void IdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StaticMapControl map = d as StaticMapControl;
            map._currentLiftMapImage = map._mapStorage.LiftImages.SingleOrDefault(x => x.Id == map.Id);

            if (map._currentLiftMapImage == null)
            {
                map._currentLiftMapImage = new LiftMapImage();
                map._currentLiftMapImage.Id = map.Id;
                map._currentLiftMapImage.LastZoomLevel = map.Zoom;

                map._mapStorage.LiftImages.Add(map._currentLiftMapImage);
            }
        }

        static string GetMapUri(string location, StaticMapControl staticMapControl)
        {
            string key = "YOUR_BING_MAPS_KEY";

            if (!string.IsNullOrEmpty(staticMapControl.ApiKey))
            {
                key = staticMapControl.ApiKey;
            }

            string query =
                string.Format("dev.virtualearth.net/REST/v1/Imagery/Map/Road/{1}/{2}?mapSize={3},{4}&key={0}", key, location, staticMapControl.Zoom, staticMapControl._Size.Width, staticMapControl._Size.Height) +
                string.Format("&pp={0};{1};{2}", location, 46, string.Empty);

            return "https://" + query;
        }
        

        /// <summary>
        /// Returns early when both Address and Geocode are empty. Otherwise the slider is disabled
        /// and the loading label shown until a handler or the cached-file branch reverses that. The
        /// task only re-checks the mirrored fields and posts the real work to the dispatcher at
        /// Background priority, so BitmapImage creation and every UI change happen on the UI
        /// thread.
        /// </summary>
        static void updateImage(StaticMapControl instance)
        {
            if (string.IsNullOrWhiteSpace(instance.Address) && string.IsNullOrEmpty(instance.Geocode))
            {
                return;
            }

            
            instance.slider.IsEnabled = false;

            instance.label.Visibility = Visibility.Visible;
            instance.image.Visibility = Visibility.Hidden;

            System.Threading.Tasks.Task.Factory.StartNew(o =>
                {
                    StaticMapControl inst = (StaticMapControl)o;

                    if (string.IsNullOrEmpty(inst._Address) && string.IsNullOrEmpty(inst._Geocode))
                    {
                        return;
                    }

                    inst.Dispatcher.BeginInvoke(new System.Action<StaticMapControl>((instt) =>
                        {
                            BitmapImage img = new BitmapImage();

                            ++ctx;
                            img.DownloadCompleted += new EventHandler(img_DownloadCompleted);
                            img.DownloadFailed += new EventHandler<System.Windows.Media.ExceptionEventArgs>(img_DownloadFailed);

                            // Once the image has a measured size, the request size is forced back
                            // to 600×600 and Sizeable is cleared, so later resizes no longer drive
                            // the requested size.
                            if (inst.image.DesiredSize.Width > 0 && inst.image.DesiredSize.Height > 0)
                            {
                                instt._Size = new System.Drawing.Size(600, 600);
                                instt.Sizeable = false;
                            }

                            img.BeginInit();
                            // OnLoad reads the whole bitmap at EndInit, and IgnoreImageCache
                            // bypasses WPF's image cache. A cache file rewritten under the same
                            // name, or a fresh download, is therefore read anew.
                            img.CacheOption = BitmapCacheOption.OnLoad;
                            img.CreateOptions = BitmapCreateOptions.IgnoreImageCache;

                            System.Uri uri = null;

                            string location = inst._Geocode;

                            instt.MapUri = new System.Uri(GetMapUri(location, instt));

                            // A cached file is used only when the entry's LastAddress equals the
                            // current Address, the zoom has a file name and that file exists. A
                            // new address is recorded and forces a download, which later
                            // overwrites the file for this zoom.
                            if (instt._currentLiftMapImage.LastAddress == inst.Address)
                            {
                                uri = instt._currentLiftMapImage.GetImageUri(instt._mapsFolderPath, instt.Zoom);
                                if (uri != null)
                                {
                                    if (System.IO.File.Exists(uri.LocalPath) == true)
                                    {
                                        img.UriSource = uri;
                                    }
                                    else
                                    {
                                        uri = null;
                                    }
                                }
                            }
                            else
                            {
                                instt._currentLiftMapImage.LastAddress = inst.Address;
                            }

                            // A web load is registered in _maps before UriSource is set, so the
                            // completion handler can find this control. A cached load is not
                            // registered, and its UI is restored at once.
                            if (uri == null)
                            {
                                _maps.Add(img, instt);
                                img.UriSource = instt.MapUri;
                            }
                            else
                            {
                                instt.label.Visibility = Visibility.Hidden;
                                instt.image.Visibility = Visibility.Visible;
                                instt.slider.IsEnabled = true;
                            }

                            if (inst.MapUri != null)
                            {
                                ServicePointManager.FindServicePoint(inst.MapUri, WebRequest.DefaultWebProxy);
                            }

                            if (img.UriSource != null)
                            {
                                if (img.UriSource.IsFile)
                                {
                                    instt.SerializeLiftMaps();
                                }

                                // EndInit starts loading. For a web URI the download finishes
                                // asynchronously and reaches img_DownloadCompleted or
                                // img_DownloadFailed.
                                img.EndInit();
                                instt.image.Source = img;

                                instt._firstDownloadReady = true;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background, inst);
                }, instance);
        }

        /// <summary>
        /// After a failure the label is hidden and the slider re-enabled, but the image stays
        /// hidden. Images no longer registered, for example after Release, are only logged.
        /// </summary>
        static void img_DownloadFailed(object sender, System.Windows.Media.ExceptionEventArgs e)
        {
            var img = (BitmapImage)sender;
            _logger.Error("map image download failed: " + (e.ErrorException != null ? e.ErrorException.Message : string.Empty));
            StaticMapControl map;
            if (_maps.TryGetValue(img, out map))
            {
                _maps.Remove(img);
                map.label.Visibility = Visibility.Hidden;
                map.slider.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only registered web images are stored, as PNG in the cache folder. An existing zoom
        /// entry keeps its file name, which is overwritten, and takes LastAddress as its location.
        /// Otherwise a new GUID-named file is written and added with the current Address.
        /// </summary>
        static void img_DownloadCompleted(object sender, EventArgs e)
        {
            var img = (BitmapImage)sender;
            StaticMapControl map;
            if (!_maps.TryGetValue(img, out map))
            {
                return;
            }
            _maps.Remove(img);
    
            if (img.UriSource.IsFile == false)
            {
                var crntimgdict = map._currentLiftMapImage.ZoomImageLocation;
                PngBitmapEncoder encoder = new PngBitmapEncoder();

                if (crntimgdict.ContainsKey(map.Zoom) == true)
                {
                    crntimgdict[map.Zoom].Location = map._currentLiftMapImage.LastAddress;

                    encoder.Frames.Add(BitmapFrame.Create(img));

                    try
                    {
                        using (System.IO.FileStream stream = new FileStream(map._mapsFolderPath + "\\" + crntimgdict[map.Zoom].Image, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            encoder.Save(stream);
                            stream.Close();
                            stream.Dispose();
                        }
                    }
                    catch (IOException)
                    {
                        // An IOException only shows an error dialog. The index is still rewritten
                        // and the image shown afterwards.
                        new ErrorWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Server_LiftDetailView_HeaderDownloadImgFailed, "UpdateMapFile: " + SharedStrings.Resources.UnableToSaveFile, null);
                    }
                }
                else
                {
                    string filename = Guid.NewGuid().ToString() + ".png";
                    encoder.Frames.Add(BitmapFrame.Create(img));
                    try
                    {
                        using (System.IO.FileStream stream = new FileStream(map._mapsFolderPath + "\\" + filename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            encoder.Save(stream);
                            stream.Close();
                            stream.Dispose();
                        }
                    }
                    catch (IOException)
                    {
                        new ErrorWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Server_LiftDetailView_HeaderDownloadImgFailed, "CreateMapFile: " + SharedStrings.Resources.UnableToSaveFile, null);
                    }

                    // The entry is added even if saving failed. updateImage's File.Exists check
                    // then falls back to downloading for that zoom.
                    crntimgdict.Add(map.Zoom, new ImageLocationPair { Image = filename, Location = map.Address });
                }

                // The full index is rewritten after each download, before the image is revealed.
                map.SerializeLiftMaps();

                map.label.Visibility = Visibility.Hidden;
                map.image.Visibility = Visibility.Visible;
                map.slider.IsEnabled = true;
            }
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double value is truncated to an int zoom.
            this.Zoom = (int)e.NewValue;
        }

        private void CheckImagesFolder()
        {
            if (System.IO.Directory.Exists(_mapsFolderPath) == false)
            {
                System.IO.Directory.CreateDirectory(_mapsFolderPath);
            }
        }

        private static void LiftMapsConsistenceChecked()
        {
            _mapFilesConsistenceChecked = true;
        }

        /// <summary>
        /// Each file in the cache folder that no entry's ZoomImageLocation refers to is counted and
        /// deleted. A failed delete is logged and counted as orphaned but not removed. Example: 5
        /// files, 3 referenced and one delete failing gives "orphaned 2, removed 1". The summary is
        /// logged even when both counts are zero.
        /// </summary>
        public void CheckingLiftMapsConsistence()
        {
            if (_mapFilesConsistenceChecked)
                return;

            IEnumerable<string> filesInPath = System.IO.Directory.EnumerateFiles(_mapsFolderPath);
            uint orphanedCnt = 0;
            uint deletedCnt = 0;

            foreach (string mapFileFullName in filesInPath)
            {
                string mapImageFileName = System.IO.Path.GetFileName(mapFileFullName);
                if (_mapStorage.LiftImages.FindLast(i => i.ZoomImageLocation.Values.Any(f => f.Image == mapImageFileName)) == null)
                {
                    orphanedCnt++;
                    try
                    {
                        System.IO.File.Delete(mapFileFullName);
                        deletedCnt++;
                        _logger.Info("remove orphaned map image file \"" + mapImageFileName + "\"");
                    }
                    catch
                    {
                        _logger.Error("failed to remove image map file \"" + mapImageFileName + "\"");
                    }
                }
            }

            _logger.Warn(string.Format("orphaned map image count: {0}, removed: {1}", orphanedCnt, deletedCnt));

            LiftMapsConsistenceChecked();
        }

        /// <summary>
        /// The storage is serialized to memory first, so a serialization exception is thrown before
        /// FileMode.Create truncates the index file.
        /// </summary>
        private void SerializeLiftMaps()
        {
            XmlSerializer x = new XmlSerializer(typeof(LiftMapImageStorage));
            using (MemoryStream xms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(xms, System.Text.Encoding.UTF8))
                {
                    x.Serialize(sw, _mapStorage);
                    xms.Seek(0, System.IO.SeekOrigin.Begin);

                    using (FileStream fs = new FileStream(_mapsConfigFileFullPath, FileMode.Create))
                    {
                        xms.CopyTo(fs);
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// A missing file yields an empty storage. Malformed XML throws out of the constructor. The
        /// reader honours a byte order mark if one is present.
        /// </summary>
        private void DeserializeLiftMaps()
        {
            if (File.Exists(_mapsConfigFileFullPath) == false)
            {
                this._mapStorage = new LiftMapImageStorage();
                return;
            }

            using (StreamReader sr = new StreamReader(_mapsConfigFileFullPath, Encoding.UTF8, true))
            {
                XmlSerializer x = new XmlSerializer(typeof(LiftMapImageStorage));
                this._mapStorage = (LiftMapImageStorage)x.Deserialize(sr);
            }
        }

        /// <summary>
        /// Runs only when Sizeable is set. The rendered size is truncated to whole pixels, and a
        /// reload happens only after the first image has been assigned.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (this.Sizeable == false)
                return;

            _Size = new System.Drawing.Size((int)ActualWidth,(int)ActualHeight);

            if (_firstDownloadReady)
                StaticMapControl.updateImage(this);
        }
    }
}
