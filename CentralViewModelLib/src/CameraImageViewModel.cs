/*
 * Downloads a still image from a camera through the device file "/proc/camera" and shows it with
 * selectable rotation. Download writes the camera's parameters to a temporary file, then runs a
 * Sequence that first sends that file and then receives the reply into a second temporary file. On
 * success the reply is checked as an image and copied over CameraImage.bmp in the program config
 * path. On failure the error codes of the two transactions choose the suggestion shown. The
 * Sequence variable is shared between the Download and Cancel closures, and IsInProgress enables
 * Cancel only while a download runs.
 */
using System;
using System.IO;
using System.Windows.Input;
using AppLib;
using AppLib.ModalDialogs;
using Settings = AppLib.Settings;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using SharedStrings;

namespace CentralViewModelLib
{
    public class CameraImageViewModel : ViewModelBase
    {
        private FileInfo tmpCameraSend;
        private FileInfo tmpCameraRecv;
        private FileInfo cameraImgFile;
        private bool isInProgress;
        private double angle;

        public CameraImageViewModel(CameraModule cameraModule)
        {
            string path = Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath + "\\CameraImage.bmp";

            IsInProgress = false;

            // Captured by both closures. Cancel uses the Sequence created by the most recent
            // Download.
            Sequence sq = null;
            // Can execute only while IsInProgress. It aborts the sequence and deletes both
            // temporary files and the displayed image file.
            CancelCmd = new RelayCommand((p) =>
                {
                    sq.Cancel();
                    tmpCameraSend.Delete();
                    tmpCameraRecv.Delete();
                    cameraImgFile.Delete();
                    IsInProgress = false;
                }, (p) => { return IsInProgress; }, "Cancel");
            DownloadCmd = new RelayCommand((p) =>
                {
                    // An empty placeholder keeps cameraImgFile pointing at a real file. ImgPath
                    // stays null while its length is 0.
                    if (!File.Exists(path))
                    {
                        File.Create(path).Close();
                    }
                    cameraImgFile = new FileInfo(path);

                    // Must run before the Sequence is built, because the SendFile and RecvFile
                    // transactions take these temporary file paths.
                    CreateFile(cameraModule);

                    sq = new Sequence(true, (coll) =>
                        {
                            if (coll.Success)
                            {
                                // A transfer can succeed but still return data that is not a
                                // decodable image. The existing picture is then kept and an error
                                // dialog is shown.
                                if(IsValidImage(tmpCameraRecv.FullName))
                                {
                                    // Overwrites the persistent image, and ImgPath is re-raised so
                                    // bindings reload it from the same path.
                                    tmpCameraRecv.CopyTo(cameraImgFile.FullName, true);
                                    OnPropertyChanged("ImgPath");
                                }
                                else
                                {
                                    ErrorWindow.ShowDialogStatic(System.Windows.Application.Current.MainWindow, Resources.ErrorDownloadingImage,
                                            Resources.InvalidImageFormat, Resources.TryItAgain);
                                }
                            }
                            else
                            {
                                string sugg = Resources.TryItAgain;
                                // Transaction 0 is the SendFile and transaction 1 the RecvFile, in
                                // the order they are added below. The send error is checked first;
                                // a receive error is mapped only when the send did not fail with
                                // code 40.
                                if(sq.Transactions[0].Error && sq.Transactions[0].ErrorCode == 40) // camera already runs
                                {
                                    sugg = Resources.ErrorDownloadingImageCameraBusySugg;
                                }
                                else if(sq.Transactions[1].Error)
                                {
                                    var ec = (ELnDpErrorCodes)(sq.Transactions[1].ErrorCode);
                                    switch (ec)
                                    {
                                        case ELnDpErrorCodes.LN_DP_ERR_CODE_FILE_NOT_FOUND: // file "/proc/camera" not found
                                            sugg = Resources.ServiceToolErrorDownloadingImageDeviceNotFoundSugg;
                                            break;
                                        
                                        case ELnDpErrorCodes.LN_DP_ERR_CODE_INVALID_PARAMETER: // camera dev file not found
                                            sugg = Resources.ServiceToolErrorDownloadingImageCameraDoesNotWorkSugg;
                                            break;
                                    }
                                }
                                ErrorWindow.ShowDialogStatic(System.Windows.Application.Current.MainWindow, Resources.ErrorDownloadingImage, 
                                    Resources.FailedToDownloadImage, sugg);
                            }
                            // Temporary files are removed on both success and failure; the
                            // persistent image is left in place.
                            tmpCameraSend.Delete();
                            tmpCameraRecv.Delete();
                            IsInProgress = false;
                        });
                    sq.TargetId = cameraModule.TargetId;
                    sq.Tunnel = cameraModule.TargetTunnel;

                    sq.RunBusyIndicator = false;
                    sq.Add(new SendFile("/proc/camera", tmpCameraSend.FullName));
                    sq.Add(new RecvFile("/proc/camera", tmpCameraRecv.FullName));

                    // IsInProgress is set after Start, which enables Cancel.
                    sq.Start();
                    IsInProgress = true;
                }, "Download");
            RightCmd = new RelayCommand((p) =>
                {
                    // Angle accumulates without wrapping: two Right presses give 180, and three
                    // Left presses from 0 give -270.
                    Angle += 90;
                }, "Right");
            LeftCmd = new RelayCommand((p) =>
                {
                    Angle -= 90;
                }, "Left");
        }

        /// <summary>
        /// A file counts as valid when System.Drawing can decode it from a read-only stream. Any
        /// exception, including a failure to open the file, yields false.
        /// </summary>
        private bool IsValidImage(string fileName)
        {
            try
            {
                using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    System.Drawing.Image.FromStream(stream);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void CreateFile(CameraModule cameraModule)
        {
            // Path.GetTempFileName creates an empty file on disk, so both FileInfo objects refer
            // to existing files from here on.
            tmpCameraSend = new FileInfo(Path.GetTempFileName()) {Attributes = FileAttributes.Temporary};
            tmpCameraRecv = new FileInfo(Path.GetTempFileName()) {Attributes = FileAttributes.Temporary};

            // create temporary file with parameters of the camera
            using (var writer = tmpCameraSend.CreateText())
            {
                // One space-separated line: the zero-based camera number (Idx is 1-based) followed
                // by the values of items 0–3. For example, Idx 2 produces a line starting with "1
                // ".
                writer.Write(string.Format("{0} {1} {2} {3} {4}",
                    cameraModule.Idx - 1,
                    cameraModule.Config[0].Value,
                    cameraModule.Config[1].Value,
                    cameraModule.Config[2].Value,
                    cameraModule.Config[3].Value));
            }
        }

        #region Properties

        public bool IsInProgress
        {
            get { return isInProgress; }
            private set
            {
                if (isInProgress != value)
                {
                    isInProgress = value;
                    OnPropertyChanged("IsInProgress");
                }
            }
        } 

        public string ImgPath
        {
            get
            {
                // Null until a download has filled the image, including when only the empty
                // placeholder exists.
                if(cameraImgFile == null || cameraImgFile.Length == 0)
                {
                    return null;
                }
                return cameraImgFile.FullName;
            }
        }

        public double Angle
        {
            get { return angle; }
            set
            {
                if(angle != value)
                {
                    angle = value;
                    OnPropertyChanged("Angle");
                }
            }
        }

        #endregion 

        #region Commands

        public ICommand DownloadCmd { get; private set; }

        public ICommand LeftCmd { get; private set; }

        public ICommand RightCmd { get; private set; }

        public ICommand CancelCmd { get; private set; }

        #endregion
    }
}
