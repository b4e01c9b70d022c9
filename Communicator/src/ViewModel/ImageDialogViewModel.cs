/*
 * Drives a dialog that shows a lift camera image, rotates it in 90-degree steps and downloads a
 * fresh picture from the lift. DownloadCmd is enabled only while the main view model reports an
 * active call. It creates an ImgDownloadViewModel, whose constructor starts the transfer at once,
 * and that object's DownloadCompleted event updates ImgPath and clears DownloadVm. The download
 * receives the camera file into a temporary file, checks that it decodes as an image, then copies
 * it over a fixed CameraImage.bmp. On every outcome it deletes the temporary file, calls
 * ImgDownloadDone and raises DownloadCompleted with the image file, or null when that file is
 * empty.
 */
using AppLib;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using ModalDialogs = AppLib.ModalDialogs;

namespace Communicator.ViewModel {
    public class ImageDialogViewModel : AppLib.ViewModelBase {

        private ImgDownloadViewModel downloadVm;
        public ImgDownloadViewModel DownloadVm {
            get {
                return this.downloadVm;
            }
            private set {
                // Notification fires only when the instance really changes. The value is non-null
                // only while a download runs.
                if (this.downloadVm != value) {
                    this.downloadVm = value;
                    OnPropertyChanged("DownloadVm");
                }
            }
        }

        private double angle;
        public string ImgPath { get; set; }
        public double Angle {
            get {
                return angle;
            }
            set {
                // Angle is not wrapped: two Right steps from 0 give 180, and three Left steps from
                // 0 give -270.
                if (angle != value) {
                    angle = value;
                    OnPropertyChanged("Angle");
                }
            }
        }

        public System.Windows.Input.ICommand DownloadCmd { get; private set; }
        public System.Windows.Input.ICommand LeftCmd { get; private set; }
        public System.Windows.Input.ICommand RightCmd { get; private set; }

        public ImageDialogViewModel(MainWindowViewModel mainVm, serverModelLib.Model.LIFT lift, string imgPath) {
            this.ImgPath = imgPath;

            this.DownloadCmd = new AppLib.RelayCommand((p) => {               
                // Each execution starts a new download and replaces DownloadVm with it.
                this.DownloadVm = new ImgDownloadViewModel(mainVm, lift);
                this.DownloadVm.DownloadCompleted += (s, e) => {
                    // ImgPath is cleared first, so an empty download leaves it null. ImgPath has
                    // no notifying setter, which is why the change is announced explicitly below.
                    this.ImgPath = null;
                    if (e.FileInfo != null)
                        this.ImgPath = e.FileInfo.FullName;
                    OnPropertyChanged("ImgPath");
                    this.DownloadVm = null;
                };                
            }, (a) => mainVm.IsCallActive, "Download");

            this.RightCmd = new AppLib.RelayCommand((p) => {
                this.Angle += 90.0;
            }, "Right");
            this.LeftCmd = new AppLib.RelayCommand((p) => {
                this.Angle -= 90.0;
            }, "Left");
        }
        
    }

    /// <summary>
    /// Carries the downloaded image file, or null when no image is available.
    /// </summary>
    public class FileEventArgs : EventArgs {
        public FileEventArgs(FileInfo fileInfo) {
            this.FileInfo = fileInfo;
        }
        public FileInfo FileInfo { get; set; }
    }

    public class ImgDownloadViewModel : AppLib.ViewModelBase {
        
        private MainWindowViewModel mv;

        public event EventHandler<FileEventArgs> DownloadCompleted;
        
        private FileInfo cameraImgFile;
        private double progress;
        public double Progress {
            get {
                return progress;
            }
            private set {
                if (progress == value) return;
                this.progress = value;
                OnPropertyChanged("Progress");
            }
        }
        
        public System.Windows.Input.ICommand CancelCmd { get; private set; }

        private Sequence seq;

        public ImgDownloadViewModel(MainWindowViewModel mv, serverModelLib.Model.LIFT lift) {

            // The target file is created empty if it is missing, so the FileInfo length check in
            // GetFile can run before any image arrives.
            string wndImgPath = AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath + @"\CameraImage.bmp";
            this.mv = mv;
            if (!File.Exists(wndImgPath)) {
                var s = File.Create(wndImgPath);
                s.Close();               
            }
            cameraImgFile = new FileInfo(wndImgPath);
            // GetTempFileName creates a unique empty file. The camera data lands there first, so a
            // bad download never overwrites the existing image.
            FileInfo cameraImgFileTmp = new FileInfo(Path.GetTempFileName());
            cameraImgFileTmp.Attributes = FileAttributes.Temporary;            

            this.CancelCmd = new RelayCommand((p) => {
                // seq is read when the command runs, after the constructor has assigned it.
                seq.Cancel();
                
                // Smaz docasny soubor
                cameraImgFileTmp.Delete();
                // After cancelling, the current CameraImage.bmp is reported, or null when it is
                // empty.
                mv.ImgDownloadDone(this.GetFile());
                RunEvent(this.GetFile());
            }, "Cancel");

            this.seq = new Sequence(true,
                        (coll) => {
                            if (coll.Success) {
                                // Only a file that decodes as an image overwrites CameraImage.bmp.
                                // Otherwise an error dialog is shown and the old file stays.
                                if (this.IsValidImage(cameraImgFileTmp.FullName))
                                    cameraImgFileTmp.CopyTo(cameraImgFile.FullName, true);
                                else
                                    ModalDialogs.ErrorWindow.ShowDialogStatic(Application.Current.MainWindow,
                                    SharedStrings.Resources.ErrorDownloadingImage, SharedStrings.Resources.InvalidImageFormat, SharedStrings.Resources.TryItAgain);

                                // Smaz docasny soubor
                                cameraImgFileTmp.Delete();

                                mv.ImgDownloadDone(this.GetFile());
                                RunEvent(this.GetFile());
                            } else {
                                string msg = null;
                                string suggmsg = null;
                                Sequence sequence = (Sequence)coll;

                                // The first transaction's error code is mapped to a specific
                                // message only when its tunnel was opened. Otherwise the failure
                                // is reported as a busy camera.
                                if (sequence.Transactions[0].IsTunnelOpened) {
                                    switch ((pclibCS.External.ELnDpErrorCodes)sequence.Transactions[0].ErrorCode) {
                                        case pclibCS.External.ELnDpErrorCodes.LN_DP_ERR_CODE_DEVICE_NOT_FOUND: {
                                                suggmsg = SharedStrings.Resources.ErrorDownloadingImageDeviceNotFoundSugg;
                                                msg = SharedStrings.Resources.ErrorDownloadingImageDeviceNotFound;
                                            }
                                            break;
                                        case pclibCS.External.ELnDpErrorCodes.LN_DP_ERR_CODE_TEST_MODE_NOT_ALLOWED: {
                                                suggmsg = SharedStrings.Resources.ErrorDownloadingImageCameraDoesNotWorkSugg;
                                                msg = SharedStrings.Resources.ErrorDownloadingImageCameraDoesNotWork;
                                            }
                                            break;
                                        case pclibCS.External.ELnDpErrorCodes.LN_DP_ERR_CODE_BUSY: {
                                                suggmsg = SharedStrings.Resources.ErrorDownloadingImageCameraBusySugg;
                                                msg = SharedStrings.Resources.ErrorDownloadingImageCameraBusy;
                                            }
                                            break;
                                        // Any other error code falls back to a generic failure
                                        // message with a retry suggestion.
                                        default: {
                                                suggmsg = SharedStrings.Resources.TryItAgain;
                                                msg = SharedStrings.Resources.FailedToDownloadImage;
                                            }
                                            break;
                                    }
                                } else {
                                    msg = SharedStrings.Resources.ErrorDownloadingImageCameraBusy;
                                    suggmsg = SharedStrings.Resources.ErrorDownloadingImageCameraBusySugg;
                                }

                                ModalDialogs.ErrorWindow.ShowDialogStatic(Application.Current.MainWindow,
                                    SharedStrings.Resources.ErrorDownloadingImage, msg, suggmsg);

				                // Smaz docasny soubor
				                cameraImgFileTmp.Delete();

                                // On failure the existing file is still reported, so ImgPath
                                // points to the previous image when a non-empty one exists.
                                mv.ImgDownloadDone(this.GetFile());
                                RunEvent(this.GetFile());
                            }
                        },
                        (tran, err, source) => {
                        },
                        (tran, progress) => {
                            // Progress updates go through the setter, which skips repeated values.
                            Progress = progress;
                        },
                        null) {
                            RunBusyIndicator = false,
                            TargetId = lift.Id
                        };

            // The single transfer in this sequence receives the device path /proc/camera into the
            // temporary file.
            this.seq.Add(new RecvFile("/proc/camera", cameraImgFileTmp.FullName));

            this.seq.Start();
        }

        /// <summary>
        /// Check if file is valid and supported image
        /// </summary>
        /// <param name="fileName">Path to file</param>
        /// <returns>True if image is supported (WPF), false otherwise</returns>
        private bool IsValidImage(string fileName) {
            try {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                    // System.Drawing throws on unsupported or corrupt data, and that exception
                    // becomes false. The file is opened read-only and closed by the using block.
                    Image.FromStream(fileStream);
                }
            }
            catch (Exception) {
                return false;
            }
            return true;
        }

        private void RunEvent(FileInfo fileInfo) {
            if (DownloadCompleted != null) {
                DownloadCompleted(this, new FileEventArgs(fileInfo));
            }
        }

        private FileInfo GetFile() {
            // An empty file, such as the placeholder created in the constructor, counts as no
            // image and yields null.
            return (cameraImgFile.Length > 0) ? this.cameraImgFile : null;
        }
    }
}
