/*
 * Presents one audio unit as a hardware block in a diagram. It keeps the unit's identity, type and
 * state, raises change notifications for bound views, and builds a comma-joined error text from
 * three sources. Width and Height are computed from Type alone, so changing Type changes the
 * block's size, and any value assigned to them is dropped. When a ShaftViewModel is attached, its
 * Blocked changes are passed on as a change of Errors, so the error text updates even though
 * nothing on the audio unit itself changed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Threading;

using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib.DeviceInfo
{  
    public class AudioUnitViewModel : HwBlocksViewModelBase
    {        
        string                  serialNr;
        AudioUnitType           type;
        AudioUnitSubType        subType;
        AudioUnitState          state;        
        bool            audioError;
        bool            buttonStuck;        
        ShaftViewModel shaftVm;

        public int Idx { get; set; }

        public ShaftViewModel ShaftVm 
        {
            get { return shaftVm; }
            // Subscribes to the new shaft's PropertyChanged; assigning null only clears the field.
            set 
            { 
                shaftVm = value;
                if (shaftVm != null)
                {
                    shaftVm.PropertyChanged += shaftVm_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only a Blocked change matters here, because Errors is the only property that reads the
        /// shaft; raising Errors makes bound views read the text again.
        /// </summary>
        public void shaftVm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { 
            if (e.PropertyName == "Blocked")
                OnPropertyChanged("Errors");
        }

        public string SerialNr
        {
            get { return serialNr; }
            // An equal value returns early, so a repeated assignment raises no notification; Type,
            // SubType and State follow the same pattern.
            set
            { if (serialNr == value) return;
                serialNr = value; OnPropertyChanged("SerialNr"); }
        }

        public AudioUnitType Type
        {
            get { return type; }
            set
            {
                if (type == value) return;
                type = value; OnPropertyChanged("Type");
            }
        }

        public AudioUnitSubType SubType
        {
            get { return subType; }
            set
            {
                if (subType == value) return;
                subType = value; OnPropertyChanged("SubType");
            }
        }

        public AudioUnitState State
        {
            get { return state; }
            set
            {
                if (state == value) return;
                state = value; OnPropertyChanged("State");
            }
        }

        public bool AudioError
        {
            get { return audioError; }
            // Unlike SerialNr, this setter notifies on every assignment, even with an unchanged
            // value, and also raises Errors because that text depends on this flag.
            set
            {                                
                audioError = value;
                OnPropertyChanged("AudioError");
                OnPropertyChanged("Errors");
            }
        }
        public bool ButtonStuck
        {
            get { return buttonStuck; }
            set
            {
                buttonStuck = value;
                OnPropertyChanged("ButtonStuck");                
                OnPropertyChanged("Errors");
            }
        }
        /// <summary>
        /// Appends the shaft-blocked, audio-error and stuck-button resource texts in that fixed
        /// order, with ", " only between entries; with no flag set the result is an empty string.
        /// For example, a blocked shaft plus a stuck button gives the ShaftBlocked text, a comma
        /// and space, then the ErrorCallsStuckedButton text.
        /// </summary>
        public string Errors
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (ShaftVm != null && ShaftVm.Blocked)
                {
                    sb.Append(SharedStrings.Resources.ShaftBlocked);
                }
                if (AudioError)
                {                    
                    if (sb.Length > 0) sb.Append(", ");
                    sb.Append(SharedStrings.Resources.ErrorCallsAudioError);
                }
                if (ButtonStuck)
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.Append(SharedStrings.Resources.ErrorCallsStuckedButton); 
                }
                return sb.ToString();
            }
        }

        public int PhysLocation { get; set; }
        public bool Virtual { get; set; }
                
        /// <summary>
        /// Read from Type on each access, and the setter discards its value. For example, Type Car
        /// gives 48.78, the same as Compact, and any value not listed gives 0.
        /// </summary>
        public override double Width { 
            get {
                switch(this.Type)
                {
                    case AudioUnitType.Unknown:
                    case AudioUnitType.MachineRoom:
                    case AudioUnitType.Intercom: return 36.753;
                    case AudioUnitType.Shaft: return 36.706;
                    case AudioUnitType.Compact:
                    case AudioUnitType.Car: return 48.78;
                    case AudioUnitType.Fireman:
                    case AudioUnitType.FiremanCar:
                    case AudioUnitType.ShaftAntivandal: return 53.092;
                    case AudioUnitType.Camera: return 72.832; 
                    default: return 0.0;
                }
            }
            set { }
        }
        /// <summary>
        /// Uses the same Type groups as Width; Car gives 88.161 here, so a Car block is 48.78 by
        /// 88.161.
        /// </summary>
        public override double Height { 
            get
            {
                switch (this.Type)
                {
                    case AudioUnitType.Unknown:
                    case AudioUnitType.MachineRoom:
                    case AudioUnitType.Intercom: return 88.696;
                    case AudioUnitType.Shaft: return 88.583;
                    case AudioUnitType.Compact:
                    case AudioUnitType.Car: return 88.161;
                    case AudioUnitType.Fireman:
                    case AudioUnitType.FiremanCar:
                    case AudioUnitType.ShaftAntivandal: return 88.899;
                    case AudioUnitType.Camera: return 41.206;
                    default: return 0.0;
                }
            }
            set { }
        }
        public override int Z { get { return 10; } }
        #region ctor
        public AudioUnitViewModel() : base() { }
        #endregion
    }
}
