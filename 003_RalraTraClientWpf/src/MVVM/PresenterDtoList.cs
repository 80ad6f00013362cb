/*
 * Connects a list presenter to a table CRUD service. Each of the four commands built in the
 * constructor changes the local Source list and passes the same item to RestSvc. Create adds a new
 * item, makes it the view's current item and then sends it to the service. Update and delete act
 * on Current. Read empties Source and refills it from the set the service hands back, toggling
 * RestSvc.IsLoaded around the load.
 */
namespace RalraTra.ClientWpf.MVVM
{
    using System;
    using System.Collections.Generic;
    using RalraTra.Basic.Layer;
    using RalraTra.ClientRest;

    /// <summary>
    /// Denne komponent er tænkt til at arbejde med DTO'er i forhold til service bus objekterne
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class PresenterDtoList<T> : PresenterList<T> where T : DtoBase, new()
    {
        public PresenterDtoList(IList<T> source, ITableCrud<T> a)
            : base(source)
        {
            RestSvc = a;
            CreateCommand = new DelegateCommand(CreateFunc);
            UpdateCommand = new DelegateCommand(UpdateFunc);
            DeleteCommand = new DelegateCommand(DeleteFunc);
            ReadCommand = new DelegateCommand(ReadRequestFunc);
        }

        public ITableCrud<T> RestSvc
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional factory for new items. When it is null, CreateFunc uses the parameterless
        /// constructor, and a factory that returns null cancels the create before anything is
        /// added.
        /// </summary>
        public Func<T> NewTFunk { get; set; }

        #region Commands

        public DelegateCommand CreateCommand { get; private set; }

        public DelegateCommand UpdateCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand ReadCommand { get; private set; }

        /// <summary>
        /// Only the actions passed as non-null replace their commands, so SetCrud(update: u) keeps
        /// the default create and delete.
        /// </summary>
        public void SetCrud(Action<CommandInformation> create = null, Action<CommandInformation> update = null, Action<CommandInformation> delete = null)
        {
            if (create != null)
                CreateCommand = new DelegateCommand(create);
            if (update != null)
                UpdateCommand = new DelegateCommand(update);
            if (delete != null)
                DeleteCommand = new DelegateCommand(delete);
        }

        void CreateFunc(CommandInformation ci)
        {
            var t = (NewTFunk == null) ? new T() : NewTFunk(); 
            if (t == null) return;
            Source.Add(t);
            // Moving the view to the new row also sets Current, through the CurrentChanged handler
            // that PresenterList registers.
            ListViewSource.View.MoveCurrentTo(t);

            if (t == null) return;
            RestSvc.Create(t);

        }

        void UpdateFunc(CommandInformation ci)
        {
            if (Current == null) return;
            RestSvc.Update(Current);
        }

        void DeleteFunc(CommandInformation ci)
        {
            // Removing the item moves the view's selection, so Current is taken first.
            var t = Current;
            if (t == null) return;
            Source.Remove(t);
            RestSvc.Delete(t);
        }



        #region  Read data from source

        void ReadRequestFunc(CommandInformation ci)
        {
            Source.Clear();
            // IsLoaded is cleared before the request and set true again inside the callback,
            // including when the set comes back null.
            RestSvc.IsLoaded = false;
            RestSvc.ReadSet(set =>
            {
                if (set != null)
                    foreach (var c in set)
                    {
                        Source.Add(c);
                    }
                RestSvc.IsLoaded = true;
            });
        }
        #endregion
        #endregion
    }
}
