/*
 * Wraps one log record for display, passing its time, level, group id and message through
 * unchanged and adding foreground and background brushes. The colours do not come from the record:
 * the owner assigns them with SetForeColor and SetBackColor, and if no background has been set,
 * one is derived from the foreground.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using AppLib;
using pclibCS.External;
using CentralViewModelLib.LnLogs;
using CentralModelLib.Model;

namespace CentralViewModelLib.LnLogs
{
    public class LnLogRecordViewModel : ViewModelBase
    {
        #region Fields

        private LnLogRecord _logRecord;
        private Brush _backColor;
        private Brush _foreColor;

        #endregion

        #region Properties

        #region Раздел постоянных свойств

        public DateTime TimeProp { get { return _logRecord.TimeProp; } }

        public ELnLogLevel LevelProp { get { return _logRecord.LevelProp; } }

        public byte GroupIdProp { get { return _logRecord.GroupIdProp; } }

        public string MessageProp { get { return _logRecord.MessageProp; } }

        #endregion

        #region Cвойства для представления
                
        public Brush BackColor
        {
            get 
            {
                if (_backColor != null)
                    return _backColor;
                // Unless SetBackColor was called, the background is the RGB inverse of the
                // foreground, so SetForeColor must be
                // called before BackColor is read. For example, foreground (255, 0, 128) gives
                // background (0, 255, 127). FromRgb always yields an opaque colour, so alpha is
                // not carried over.
                SolidColorBrush temp = (SolidColorBrush)_foreColor;
                return new SolidColorBrush(
                    Color.FromRgb((byte)(255 - temp.Color.R), (byte)(255 - temp.Color.G), 
                        (byte)(255 - temp.Color.B)));
            }
        }

        /// <summary>
        /// Null until SetForeColor is called.
        /// </summary>
        public Brush ForeColor { get { return _foreColor; } }
        #endregion
                
        #endregion

        #region Constructors

        public LnLogRecordViewModel(LnLogRecord logRecord)
            : base() 
        {
            if (logRecord == null)
                throw new ArgumentNullException("logRecord");
            _logRecord = logRecord;            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Once set, BackColor returns this brush from then on and the derived inverse is no longer
        /// used; no method clears it.
        /// </summary>
        public void SetBackColor(Color color)
        {            
            _backColor = new SolidColorBrush(color);
            OnPropertyChanged("BackColor");
        }

        /// <summary>
        /// Each call creates a new brush and raises ForeColor only; BackColor is not raised here,
        /// even when the background is derived from this colour.
        /// </summary>
        public void SetForeColor(Color color)
        {
            _foreColor = new SolidColorBrush(color);
            OnPropertyChanged("ForeColor");
        }

        #endregion
    }
}
