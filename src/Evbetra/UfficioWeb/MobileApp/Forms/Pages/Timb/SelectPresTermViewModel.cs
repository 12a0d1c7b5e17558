/*
 * View model for a modal page where the user picks a presence terminal for a new timb, or timbs
 * without one, optionally building a manual timb from a chosen date, hour, minute and direction.
 * The constructor fills the terminal list and hides the no-terminal button when a work-place timb
 * is required. In manual mode it also preselects today and the current time. Results leave only
 * through the event handlers, which the owning page must assign. TimbWithoutTermCmd hands off to
 * AddManualTimbCmdAsync in manual mode, and RaiseAddManualTimb turns the selected fields into a
 * TimbDto.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using UfficioWebMobileApp.ClientServerShared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb
{
    public class SelectPresTermViewModel : MvvmFramework.ViewModel
    {
        public EventHandler<PresTermDto> PresTermSelected { get; set; }

        /// <summary>
        /// Raised by TimbWithoutTermCmd outside manual mode, with no null check, so it must be
        /// assigned before that command can run.
        /// </summary>
        public EventHandler TimbWithoutTermSelected { get; set; }

        /// <summary>
        /// Receives the TimbDto built by RaiseAddManualTimb, also invoked without a null check.
        /// </summary>
        public EventHandler<TimbDto> AddManualTimb { get; set; }

        private ObservableCollection<PresTermDto> _presTermList;

        public SelectPresTermViewModel(IEnumerable<PresTermDto> itemList, bool timbLuogoLavRequired, bool isManualTimb = false) : base()
        {
            // A null list becomes an empty collection, so the bound list is never null.
            if (itemList != null)
            {
                this.PresTermList = new ObservableCollection<PresTermDto>(itemList);
            }
            else
            {
                this.PresTermList = new ObservableCollection<PresTermDto>();
            }

            this.Title = "Nuova Timbratura";

            // The Instructions text follows this same flag, choosing the shorter prompt when the
            // button is hidden.
            this.IsTimbWithoutTermBtnVisible = !timbLuogoLavRequired;

            this.IsManualTimb = isManualTimb;
            if (this.IsManualTimb)
            {
                this.ManualTimbDate = DateTime.Today;
                // Example: at 14:07 the pickers open on the items labelled 14 and 07.
                this.LoadHourAndMinuteItems(DateTime.Now.Hour, DateTime.Now.Minute);
                // Uscita stays false. RaiseAddManualTimb reads only Entrata, producing "U"
                // whenever Entrata is false.
                this.Entrata = true;
            }
        }

        public ObservableCollection<PresTermDto> PresTermList
        {
            get { return _presTermList; }
            set { SetProperty(ref _presTermList, value); }
        }

        public string Instructions
        {
            get
            {
                // Computed on each read, with no change notice raised for it here, so bound text
                // reflects the flag as it was when the binding last read it.
                if (!this.IsTimbWithoutTermBtnVisible)
                {
                    return $"Seleziona un Terminale tra quelli disponibili:";
                }
                else
                {
                    return $"Seleziona un Terminale tra quelli disponibili oppure timbra senza Terminale:";
                }
            }
        }

        #region ---  MANUAL TIMB STUFF   ---

        private bool _isManualTimbTimeVisible;
        /// <summary>
        /// Set once by the constructor. It decides whether the pickers get defaults and where
        /// TimbWithoutTermCmd routes.
        /// </summary>
        public bool IsManualTimb
        {
            get { return _isManualTimbTimeVisible; }
            set { SetProperty(ref _isManualTimbTimeVisible, value); }
        }

        public string DateLblTxt => "DATA:";

        private DateTime _manualTimbDate;
        public DateTime ManualTimbDate
        {
            get { return _manualTimbDate; }
            set { SetProperty(ref _manualTimbDate, value); }
        }

        public string HoursLblTxt => "ORE:";
        public string HoursTitleTxt => "Seleziona le ore:";
        private ObservableCollection<ListItemModel> _hours;
        public ObservableCollection<ListItemModel> Hours
        {
            get { return _hours; }
            set { SetProperty(ref _hours, value); }
        }

        private ListItemModel _selectedHour;
        public ListItemModel SelectedHour
        {
            get { return _selectedHour; }
            set { SetProperty(ref _selectedHour, value); }
        }

        public string MinutesLblTxt => "MINUTI:";
        public string MinutesTitleTxt => "Seleziona i minuti:";
        private ObservableCollection<ListItemModel> _minutes;
        public ObservableCollection<ListItemModel> Minutes
        {
            get { return _minutes; }
            set { SetProperty(ref _minutes, value); }
        }

        private ListItemModel _selectedMinute;
        public ListItemModel SelectedMinute
        {
            get { return _selectedMinute; }
            set { SetProperty(ref _selectedMinute, value); }
        }

        private void LoadHourAndMinuteItems(int preselectedHour, int preselectedMinute)
        {
            this.Hours = new ObservableCollection<ListItemModel>();
            this.LoadListItems(this.Hours, 23);
            // First throws when nothing matches. DateTime.Now.Hour is 0–23, which always falls
            // inside the 0..23 list, and minutes likewise fit 0..59.
            this.SelectedHour = this.Hours.First(x => x.Value == preselectedHour);

            this.Minutes = new ObservableCollection<ListItemModel>();
            this.LoadListItems(this.Minutes, 59);
            this.SelectedMinute = this.Minutes.First(x => x.Value == preselectedMinute);
        }

        /// <summary>
        /// Adds max + 1 items whose values run from 0 to max, with two-digit labels, so 5 becomes
        /// "05".
        /// </summary>
        private void LoadListItems(ObservableCollection<ListItemModel> list, int max)
        {
            for (int i = 0; i <= max; i++)
            {
                list.Add(new ListItemModel(i, i.ToString("00")));
            }
        }

        #endregion


        private bool _isTimbWithoutTermBtnVisible;
        public bool IsTimbWithoutTermBtnVisible
        {
            get { return _isTimbWithoutTermBtnVisible; }
            set { SetProperty(ref _isTimbWithoutTermBtnVisible, value); }
        }

        public string TimbWithoutTermBtnTxt => "TIMBRA SENZA TERMINALE";

        /// <summary>
        /// A fresh Command is built on every read of the property.
        /// </summary>
        public Command TimbWithoutTermCmd
        {
            get
            {
                return new Command(() =>
                {
                    // Executing with null as the terminal leaves Terminale empty in the resulting
                    // TimbDto.
                    if (this.IsManualTimb)
                        this.AddManualTimbCmdAsync.Execute(null);
                    else
                        this.TimbWithoutTermSelected(this, EventArgs.Empty);
                });
            }
        }


        public string ToolbarBtnTxt => "Annulla";

        public Command ToolbarBtnCmd
        {
            // Closes the modal page without raising any of the events.
            get { return new Command(async () => await Navigation.PopModalAsync()); }
        }

        public string EntrataTxt => "Entrata";
        public string UscitaTxt => "Uscita";

        private bool _entrata;
        public bool Entrata
        {
            get { return _entrata; }
            set { SetProperty(ref _entrata, value); }
        }

        private bool _uscita;
        public bool Uscita
        {
            get { return _uscita; }
            set { SetProperty(ref _uscita, value); }
        }

        public Command<PresTermDto> AddManualTimbCmdAsync
        {
            get { return new Command<PresTermDto>(RaiseAddManualTimb); }
        }

        /// <summary>
        /// Needs SelectedHour and SelectedMinute, which are filled only in manual mode. Date and
        /// time parts are written without zero padding, so month 3 gives "3" and minute 07 gives
        /// "7". Terminale holds the IDTerm text only for a non-null terminal with IDTerm above
        /// zero; otherwise it is empty.
        /// </summary>
        private void RaiseAddManualTimb(PresTermDto presTerm)
             => this.AddManualTimb(this, new TimbDto {
                 Verso = this.Entrata ? "E" : "U",
                 Anno = this.ManualTimbDate.Year.ToString(),
                 Mese = this.ManualTimbDate.Month.ToString(),
                 Giorno = this.ManualTimbDate.Day.ToString(),
                 Ore = this.SelectedHour.Value.ToString(),
                 Minuti = this.SelectedMinute.Value.ToString(),
                 Terminale = presTerm?.IDTerm > 0 ? presTerm.IDTerm.ToString() : string.Empty});
    }
}
