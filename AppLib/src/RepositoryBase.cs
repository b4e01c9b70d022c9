using System;
using pclibCS.Protocol;

namespace AppLib
{
    public class RepositoryResultEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public object Info { get; set; }

        /// <summary>
        /// The operation failed because the host dropped the link.
        /// </summary>
        public bool DisconnectedByHost { get; set; }
    }

    /// <summary>
    /// Base of the repositories: data kept in a file, on the device, or both. A device load or save
    /// reports to the done action given to SetDoneAction through Done, and to RepoChanged
    /// listeners through OnRepoChanged.
    /// </summary>
    public abstract class RepositoryBase : IDisposable
    {
        private EventHandler<RepositoryResultEventArgs> _doneAction;
        private bool _processing;

        public event EventHandler<RepositoryResultEventArgs> RepoChanged;

        /// <summary>
        /// The central unit that the device transactions go to, through a tunnel; null means the
        /// connected device itself.
        /// </summary>
        public uint? TargetId { get; set; }

        public Tunnel TargetTunnel { get; set; }

        public abstract bool SaveToFile(string fileName);

        public abstract bool LoadFromFile(string fileName);

        public virtual void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        public virtual void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        public virtual void Reset()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// True from SetDoneAction, which starts a device operation, until its Done.
        /// </summary>
        public bool IsProcessing()
        {
            return _processing;
        }

        protected void SetDoneAction(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            _doneAction = doneAction;
            _processing = true;
        }

        /// <summary>
        /// Runs the pending done action once; a second Done without a new SetDoneAction does nothing.
        /// </summary>
        protected void Done(RepositoryResultEventArgs e)
        {
            var action = _doneAction;
            _doneAction = null;
            _processing = false;
            if (action != null)
            {
                action(this, e);
            }
        }

        protected void OnRepoChanged(RepositoryResultEventArgs e)
        {
            var handler = RepoChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>
    /// Loads from the device once: later loads answer at once until Reset. A failed load is
    /// tried again on the next call.
    /// </summary>
    public abstract class RepositoryBaseLazy : RepositoryBase
    {
        /// <summary>
        /// Set by a successful device load (and by subclasses' own loads), cleared by Reset.
        /// </summary>
        protected bool loaded;

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            if (loaded)
            {
                if (doneAction != null)
                {
                    doneAction(this, new RepositoryResultEventArgs { Success = true });
                }
                return;
            }
            SetDoneAction((sender, e) =>
            {
                loaded = e.Success;
                if (doneAction != null)
                {
                    doneAction(sender, e);
                }
            });
            LoadFromDeviceImpl(doneAction);
        }

        protected abstract void LoadFromDeviceImpl(EventHandler<RepositoryResultEventArgs> doneAction);

        /// <summary>
        /// Whether the data can be shown, as each repository judges.
        /// </summary>
        public abstract bool Ready { get; }

        public override void Reset()
        {
            loaded = false;
        }
    }
}
