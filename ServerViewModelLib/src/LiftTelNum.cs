/*
 * Wraps a LIFT_TEL_NUM entity as a bindable view model for its telephone number, alarm-call
 * response type, checking-call periodicity and checking-call response type. Setters write straight
 * to the entity and raise a notification only when the value differs. Changes made on the entity
 * itself are forwarded through UpdateProperty under the view-model property names. The constructor
 * fetches the checking-call processor, last-checking-call and lift repositories from
 * EntityManagerProxy.Manager, and IsCheckingCallOk queries the last two afresh on every read.
 * OnDispose detaches the entity handler attached in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using System.Linq.Expressions;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.ServiceModel;
using CsvHelper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CentralModelLib.Model;
using serverModelLib.Model;
using serverModelLib;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib
{
    public class LiftTelNum : EntityViewModelBase
    {
        private Dictionary<string, string> _propertiesMapping;

        /// <summary>
        /// Items of the processor repository; CheckCallRespType resolves the processor name stored
        /// on the entity against this collection.
        /// </summary>
        private ObservableCollection<CHECKING_CALL_PROCESSOR> _checkingCallResponseType;
        private IEntityRepository<CHECKING_CALL_PROCESSOR> _checkingCallProcessorRepo;
        private IEntityRepository<CHECKING_CALL_LAST> _checkingCallRepo;
        private IEntityRepository<LIFT> _liftRepo;

        private serverModelLib.Model.LIFT_TEL_NUM _liftTelNumEntity;
        /// <summary>
        /// Holds the last result computed by IsCheckingCallOk, which recomputes it on every read
        /// rather than caching it.
        /// </summary>
        private CheckingCallResult _isCheckingCallOk;

        public LiftTelNum(LIFT_TEL_NUM liftTelNum)
            : base(liftTelNum)
        {
            _liftTelNumEntity = liftTelNum;
            // Subscribed here and removed in OnDispose.
            _liftTelNumEntity.PropertyChanged += _liftTelNumEntity_PropertyChanged;

            _propertiesMapping = new Dictionary<string, string>();

            _checkingCallProcessorRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>();
            _checkingCallResponseType = _checkingCallProcessorRepo.Items;

            _checkingCallRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>();

            _liftRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
        }

        private void _liftTelNumEntity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Maps an entity property name to the view-model property that exposes it; for example, a
        /// change of tel_num raises TelNum. Names that match none of the checks raise nothing, and
        /// the checks are independent ifs, so at most one can match.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<GenALARM_CALL_EVALUATE_TYPE>(() => _liftTelNumEntity.lift_alarm_call_resp_type)))
            {
                OnPropertyChanged("AlarmCallRespType");
            }

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<DateTime>(() => _liftTelNumEntity.last_checking_call)))
            {
                OnPropertyChanged("LastCheckingCall");
            }

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<String>(() => _liftTelNumEntity.lift_checking_call_resp_type)))
            {
                OnPropertyChanged("CheckCallRespType");
            }

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<String>(() => _liftTelNumEntity.tel_num)))
            {
                OnPropertyChanged("TelNum");
            }

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<int>(() => _liftTelNumEntity.checking_call_periodicity)))
            {
                OnPropertyChanged("CheckCallPeriodicity");
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            if (_liftTelNumEntity != null)
            {
                _liftTelNumEntity.PropertyChanged -= _liftTelNumEntity_PropertyChanged;
            }
        }

        public LIFT_TEL_NUM LiftTelNumEntity { get { return _liftTelNumEntity; } }

        public DateTime LastCheckingCall { get { return _liftTelNumEntity.last_checking_call; } }

        public uint Id { get { return _liftTelNumEntity.Id; } }

        public String TelNum
        {
            get
            {
                return _liftTelNumEntity.tel_num;
            }
            
            set
            {
                // Equal values are ignored, so no notification is raised and the entity is not
                // written.
                if (value != _liftTelNumEntity.tel_num)
                {
                    _liftTelNumEntity.tel_num = value;

                    OnPropertyChanged("TelNum");
                }
            }
        }

        public GenALARM_CALL_EVALUATE_TYPE AlarmCallRespType
        {
            get
            {
                return _liftTelNumEntity.lift_alarm_call_resp_type;
            }

            set
            {
                if (value != _liftTelNumEntity.lift_alarm_call_resp_type)
                {
                    _liftTelNumEntity.lift_alarm_call_resp_type = value;

                    OnPropertyChanged("AlarmCallRespType");
                }
            }
        }

        public int CheckCallPeriodicity
        {
            get
            {
                return _liftTelNumEntity.checking_call_periodicity;
            }

            set
            {
                if (value != _liftTelNumEntity.checking_call_periodicity)
                {
                    _liftTelNumEntity.checking_call_periodicity = value;
                    
                    OnPropertyChanged("CheckCallPeriodicity");
                }
            }
        }

        /// <summary>
        /// The entity stores only the processor name. The getter returns the first processor with
        /// that name, or null when none matches. The setter ignores null, so the stored name cannot
        /// be cleared through this property.
        /// </summary>
        public CHECKING_CALL_PROCESSOR CheckCallRespType
        {
            get
            {
                return _checkingCallResponseType.FirstOrDefault(x => x.name == _liftTelNumEntity.lift_checking_call_resp_type);
            }
            
            set
            {
                if (value != null && _liftTelNumEntity.lift_checking_call_resp_type != value.name)
                {
                    _liftTelNumEntity.lift_checking_call_resp_type = value.name;

                    OnPropertyChanged("CheckCallRespType");
                }
            }
        }

        /// <summary>
        /// Counts this number's CHECKING_CALL_LAST records stamped within the last
        /// checking_call_periodicity hours, and the lifts using this number. With periodicity 24
        /// and two lifts: two recent records give Ok, or Invalid if one has result 0; one recent
        /// record gives Error. With no lifts and no records, 0 &gt;= 0 and Any is false, so the
        /// result is Ok.
        /// </summary>
        public CheckingCallResult IsCheckingCallOk
        {
            get
            {
                ParallelQuery<CHECKING_CALL_LAST> checkCallCounts =
                    _checkingCallRepo.Items
                    .AsParallel()
                    .Where(x => x.lift_tel_num != null
                        && x.lift_tel_num.Equals(_liftTelNumEntity)
                        && x.time_stamp >=  DateTime.Now.AddHours(- ((double)_liftTelNumEntity.checking_call_periodicity)));
                ParallelQuery<LIFT> liftCounts = _liftRepo.Items.
                        AsParallel()
                        .Where(x => x.tel_num != null && x.tel_num.Equals(_liftTelNumEntity));

                // checkCallCounts is a deferred query, so Count here and Any below each enumerate
                // the repository and re-read DateTime.Now.
                int checkCallsCount = checkCallCounts.Count();
                int liftCount = liftCounts.Count();

                // Fewer recent checking calls than lifts sharing the number means some lift was
                // not checked, which yields Error.
                if (checkCallsCount >= liftCount)
                {
                    // A recent record whose result is 0 marks the whole number Invalid, even when
                    // there are enough records.
                    if (checkCallCounts.Any(x => x.result == 0))
                    {
                        _isCheckingCallOk = CheckingCallResult.Invalid;
                    }
                    else
                    {
                        _isCheckingCallOk = CheckingCallResult.Ok;
                    }
                }
                else
                {
                    _isCheckingCallOk = CheckingCallResult.Error;
                }

                return _isCheckingCallOk; ;
            }
        }

        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
    }
}
