/*
 * Holds a list of items from one template and lets a page filter them by text and cancel the
 * choice. The constructor copies the template's items into a private full list and a bound
 * observable list. The filter command rebuilds the bound list from the full list by a
 * case-insensitive substring match. The cancel command raises the selection event with null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    public class TaskGGDipValuesViewModel : ViewModel
    {
        #region "propery"
        private ObservableCollection<TipoAttInfoSourceModel> _tipoAttInfoSourceList;
        private string _filterText;

        public EventHandler<Guid?> TipoAttInfoSourceSelected { get; set; }
        #endregion



        #region "constructor"
        public TaskGGDipValuesViewModel(TipoAttTemplateModel tipoAttTemplate) : base()
        {
            CurrentTipoAttTemplate = tipoAttTemplate;
            this.Title = tipoAttTemplate.TipoAttInfoDescriz;
            // Kept once as the unfiltered source, so each filter starts from every item and not
            // from the previous result.
            AllTipoAttInfoSourceList = tipoAttTemplate.TipoAttInfoSourceList.ToList();
            this.TipoAttInfoSourceList = new ObservableCollection<TipoAttInfoSourceModel>(AllTipoAttInfoSourceList);

        }

        #endregion

        #region "proprety"

        public TipoAttTemplateModel CurrentTipoAttTemplate { get; set; }
        private List<TipoAttInfoSourceModel> AllTipoAttInfoSourceList { get; set; }

        public ObservableCollection<TipoAttInfoSourceModel> TipoAttInfoSourceList
        {
            get { return _tipoAttInfoSourceList; }
            set
            {
                SetProperty(ref _tipoAttInfoSourceList, value);
            }
        }
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                SetProperty(ref _filterText, value);
            }
        }

        #endregion

        #region "command"
        public Command FilterCmd
        {
            get
            {
                return new Command(() =>
                {
                    // The whole collection is replaced, so SetProperty notifies the binding. A
                    // null filter becomes empty, which every description contains. Example: filter
                    // "AB" lowercases to "ab" and matches "Cabina".
                    TipoAttInfoSourceList = new ObservableCollection<TipoAttInfoSourceModel>( AllTipoAttInfoSourceList.Where( x => x.FullDescriz.ToLower().Contains( (FilterText ?? string.Empty).ToLower()) ).ToList() );
                });
            }
        }

        public Command CancelSelectionCmdAsync
        {
            get
            {
                return new Command(() =>
                {
                    // Null tells the subscriber that no item was chosen.
                    TipoAttInfoSourceSelected.Invoke(this, null );

                });
            }
        }






        #endregion

    }
}
