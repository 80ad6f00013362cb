namespace RalraTra.ClientWpf.MVVM
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Data;
    using RalraTra.Basic.Layer;
    using RalraTra.ClientRest;
    using RalraTra.ClientWpf.Util;

    /// <summary>
    /// Tager primært ansvaret for selectered ved brug i lister
    /// Sætter også list source
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PresenterList<T> : Presenter<T> where T : class
    {
        public PresenterList(IList<T> source)
        {
            Source = source;
            ListViewSource = new CollectionViewSource()
                       {
                           Source = source
                       };

            // Keeps Current in step with the view's selection, including when it moves in code.
            ListViewSource.View.CurrentChanged += (sender, args) => Current = ListViewSource.View.CurrentItem as T;
        }

        public virtual IList<T> Source { get; private set; }

        public CollectionViewSource ListViewSource { get; private set; }

        // Some masterdetail events for the light version
        public void SetMaster<TM>(Presenter<TM> vm, Func<TM, T, bool> masterDetailFilter) where TM : class
        {
            // Any property change on the master refreshes the detail view, not only a change of
            // Current.
            vm.PropertyChanged += (s, e) => ListViewSource.View.Refresh();
            // Replaces any existing filter. When the master has no current item, vm.Current is
            // null and is passed to the filter as is.
            ListViewSource.View.Filter = obj => masterDetailFilter(vm.Current, (T)obj);
        }

    }
}
