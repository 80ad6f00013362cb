namespace RalraTra.ClientWpf.MVVM
{
    using RalraTra.Basic.Layer;

    /// <summary>
    /// Holds the item that is worked on and tells when it changes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Presenter<T> : NotifyChanges where T : class
    {
        private T _current;

        public T Current
        {
            get { return _current; }
            set
            {
                if (_current == value) return;
                _current = value;
                RaisePropertyChanged(() => Current);
            }
        }
    }
}
