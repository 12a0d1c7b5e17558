/*
 * Runs the form where the current user files a leave-of-absence request. On construction it looks
 * up the user's record through DipService, fetches the active leave types for its IDAziWeb and
 * keeps those where IsManagedByCompany is false, optionally preselecting one. Choosing a type
 * decides which optional fields are shown and clears values entered for the previous type. Saving
 * checks the fields against the selected type, posts the request with an id made on the device,
 * uploads the attachments, closes the modal page and raises LeaveOfAbsenceSaved. Two fields record
 * what has already reached the server, so a save repeated after a partial failure does not post
 * the request twice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evbetra.FiscalCode;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
  public class LeaveOfAbsenceViewModel : ViewModel
  {
    #region Service Section

    private LeaveOfAbsenceService _leaveOfAbsenceService;
    private DipService _dipService;

    #endregion

    #region Event Section

    /// <summary>
    /// Declared as a settable delegate property rather than an event, so a subscriber assigns it.
    /// It receives the id of the stored request after the modal page has been popped.
    /// </summary>
    public EventHandler<Guid> LeaveOfAbsenceSaved { get; set; }
    /// <summary>
    /// Raised once the filtered list is set and any preselection applied; if loading throws, it is
    /// not raised.
    /// </summary>
    public EventHandler LeaveOfAbsenceTypeLoaded { get; set; }
    
    #endregion
    
    #region Field Section

    private List<LeaveOfAbsenceTypeDto> _leaveOfAbsenceTypeList;
    private bool _isPeriodEditingEnabled;
    private LeaveOfAbsenceTypeDto _leaveOfAbsenceType;
    private bool _isInstructionsVisible;
    private bool _isAssistedFiscalCodeVisible;
    private string _assistedFiscalCode;
    private bool _isPartnerUsedDaysVisible;
    private string _partnerUsedDaysLblTxt;
    private string _partnerUsedDays;
    private DateTime _validityBegin;
    private DateTime _validityEnd;
    private bool _isEventDateVisible;
    private DateTime _eventDate;
    private DateTime? _actualRequestDate;
    private string _notes;
    private bool _isSaveEnabled;
    /// <summary>
    /// Null until the request has been posted; after that it is reused as the request id and stops
    /// a second post.
    /// </summary>
    private Guid? _storedLeaveOfAbsenceId;
    /// <summary>
    /// Ids of attachments already uploaded, so a retry skips them.
    /// </summary>
    private readonly HashSet<Guid> _storedAttachmentIds = new HashSet<Guid>();

    #endregion
    
    #region Constructor Section

    public LeaveOfAbsenceViewModel(Guid? leaveOfAbsenceTypeId = null, DateTime? validityBegin = null, DateTime? validityEnd = null)
    {
      _leaveOfAbsenceService = Resolver.Resolve<LeaveOfAbsenceService>();
      _dipService = Resolver.Resolve<DipService>();

      // The services must be resolved before this call because the command uses them. Execute
      // returns at the first await, so the lines below run before the list arrives, and any
      // preselected type is applied later.
      LoadCmd.Execute(leaveOfAbsenceTypeId);
      
      // Both dates are cut to midnight; a missing one defaults to today.
      ValidityBegin = validityBegin.HasValue ? validityBegin.Value.Date : DateTime.Today;
      ValidityEnd = validityEnd.HasValue ? validityEnd.Value.Date : DateTime.Today;
      // Editing is allowed only when neither date was given; for example, passing only a begin
      // date locks the period with the end set to today.
      IsPeriodEditingEnabled = !validityBegin.HasValue && !validityEnd.HasValue;
      IsSaveEnabled = true;
    }

    #endregion
    
    #region PropertyList Section
    
    public List<LeaveOfAbsenceTypeDto> LeaveOfAbsenceTypeList
    {
      get => _leaveOfAbsenceTypeList;
      set => SetProperty(ref _leaveOfAbsenceTypeList, value);
    }

    public bool IsPeriodEditingEnabled
    {
      get => _isPeriodEditingEnabled;
      set => SetProperty(ref _isPeriodEditingEnabled, value);
    }

    /// <summary>
    /// Assigned from outside; SaveCmd reads it for the required-attachment check and for the
    /// uploads.
    /// </summary>
    public ObservableCollection<AttachmentModel> AttachmentList { get; set; }

    public LeaveOfAbsenceTypeDto LeaveOfAbsenceType
    {
      get => _leaveOfAbsenceType;
      set
      {
        SetProperty(ref _leaveOfAbsenceType, value);
        IsInstructionsVisible = !string.IsNullOrEmpty(_leaveOfAbsenceType?.Instructions);
        IsAssistedFiscalCodeVisible = _leaveOfAbsenceType?.AssistedFiscalCodeRequired ?? false;
        // A new type clears the fiscal code and the partner days and resets the event date, so
        // values entered for the previous type are not submitted.
        AssistedFiscalCode = string.Empty;
        PartnerUsedDays = null;
        // A value of 2 adds an asterisk, and SaveCmd treats only that value as required; 1 shows
        // the field without the mark.
        PartnerUsedDaysLblTxt = LangRes.OtherParentUsedDays + ":" + (_leaveOfAbsenceType?.PartnerUsedDaysInformation == 2 ? "*" : string.Empty);
        // With no type, the lifted comparison null > 0 is false, so the field is hidden.
        IsPartnerUsedDaysVisible = _leaveOfAbsenceType?.PartnerUsedDaysInformation > 0;
        IsEventDateVisible = _leaveOfAbsenceType?.EventInformation ?? false;
        // Reset even when the field is hidden, since SaveCmd sends it only for types with
        // EventInformation.
        EventDate = DateTime.Today;
      }
    }
    
    public bool IsInstructionsVisible
    {
      get => _isInstructionsVisible;
      set => SetProperty(ref _isInstructionsVisible, value);
    }

    public bool IsAssistedFiscalCodeVisible
    {
      get => _isAssistedFiscalCodeVisible;
      set => SetProperty(ref _isAssistedFiscalCodeVisible, value);
    }
    
    public string AssistedFiscalCode
    {
      get => _assistedFiscalCode;
      set => SetProperty(ref _assistedFiscalCode, value);
    }

    public bool IsPartnerUsedDaysVisible
    {
      get => _isPartnerUsedDaysVisible;
      set => SetProperty(ref _isPartnerUsedDaysVisible, value);
    }

    public string PartnerUsedDaysLblTxt
    {
      get => _partnerUsedDaysLblTxt;
      set => SetProperty(ref _partnerUsedDaysLblTxt, value);
    }

    public string PartnerUsedDays
    {
      get => _partnerUsedDays;
      set => SetProperty(ref _partnerUsedDays, value);
    }

    public DateTime ValidityBegin
    {
      get => _validityBegin;
      set => SetProperty(ref _validityBegin, value);
    }

    public DateTime ValidityEnd
    {
      get => _validityEnd;
      set => SetProperty(ref _validityEnd, value);
    }

    public bool IsEventDateVisible
    {
      get => _isEventDateVisible;
      set => SetProperty(ref _isEventDateVisible, value);
    }
    
    public DateTime EventDate
    {
      get => _eventDate;
      set => SetProperty(ref _eventDate, value);
    }

    public DateTime? ActualRequestDate
    {
      get => _actualRequestDate;
      set => SetProperty(ref _actualRequestDate, value);
    }

    public string Notes
    {
      get => _notes;
      set => SetProperty(ref _notes, value);
    }

    public bool IsSaveEnabled
    {
      get => _isSaveEnabled;
      set => SetProperty(ref _isSaveEnabled, value);
    }

    #endregion
    
    #region Commnad Section

    /// <summary>
    /// The property builds a new Command on every read. The constructor therefore runs its own
    /// instance, and a binding gets a separate one. A failure is logged and shown as a toast.
    /// </summary>
    public Command<Guid?> LoadCmd =>
      new Command<Guid?>(
        async leaveOfAbsenceTypeId => await RunAndHandleExceptionAsync(async () => {
          var dipDto = await _dipService.GetDipInfo(User.IdDipWeb);
        
          var leaveOfAbsenceTypeLst = await _leaveOfAbsenceService.GetActiveLeaveOfAbsenceTypesByAziAsync(dipDto.IDAziWeb);

          LeaveOfAbsenceTypeList = leaveOfAbsenceTypeLst.Where(x => !x.IsManagedByCompany).ToList();
          if (leaveOfAbsenceTypeId != null)
          {
            // If the id matches no filtered type, the selection becomes null and the setter hides
            // every optional field.
            LeaveOfAbsenceType = LeaveOfAbsenceTypeList.FirstOrDefault(x => x.Id == leaveOfAbsenceTypeId);
          }
          LeaveOfAbsenceTypeLoaded?.Invoke(this, EventArgs.Empty);
        }, LangRes.AnErrorHasBeenOccurred)
      );

    /// <summary>
    /// Like LoadCmd, a new command is built on every read.
    /// </summary>
    public AsyncCommand SaveCmd =>
      new AsyncCommand(
      async () => {
        IsLoadingData = true;
        // Blocks repeated taps while the save runs; it is turned back on only in the catch,
        // because a successful save closes the page.
        IsSaveEnabled = false;
        try
        {
          if (LeaveOfAbsenceType == null)
          {
            // Each check throws, and the catch below shows the message to the user in an alert.
            throw new Exception("Selezionare un Tipo congedo.");
          }
          if (LeaveOfAbsenceType.AssistedFiscalCodeRequired)
          {
            // The code is uppercased before the check, and the same uppercased form is sent.
            if (string.IsNullOrEmpty(AssistedFiscalCode) || !FiscalCodeUtil.IsValid(AssistedFiscalCode.ToUpper()))
            {
              throw new Exception("Formato codice fiscale non valido.");
            }
          }

          if (LeaveOfAbsenceType.PartnerUsedDaysInformation == 2 && string.IsNullOrWhiteSpace(PartnerUsedDays))
          {
            throw new Exception(string.Format(LangRes.RequiredAttribute, LangRes.OtherParentUsedDays));
          }

          if (LeaveOfAbsenceType.IsAttachmentRequired && !AttachmentList.Any())
          {
            throw new Exception("Inserire almeno un allegato.");
          }

          // The id is generated on the device so each attachment below can reference the request
          // before the server returns anything. A save again after a failed attachment keeps it.
          var leaveOfAbsenceId = _storedLeaveOfAbsenceId ?? Guid.NewGuid();
          var assistedFiscalCode = LeaveOfAbsenceType.AssistedFiscalCodeRequired ? AssistedFiscalCode.ToUpper() : string.Empty;
          DateTime? eventDate = null;
          if (LeaveOfAbsenceType.EventInformation)
          {
            eventDate = EventDate;
          }

          decimal? partnerUsedDaysNmb = null;
          if (!string.IsNullOrWhiteSpace(PartnerUsedDays))
          {
            // The result of TryParse is ignored, so text that does not parse, such as "abc", sends
            // 0.
            decimal.TryParse(PartnerUsedDays, out var usedDaysNmb);
            partnerUsedDaysNmb = usedDaysNmb;
          }
          
          if (_storedLeaveOfAbsenceId == null)
            await _leaveOfAbsenceService.AddLeaveOfAbsenceByDipAsync(leaveOfAbsenceId, User.IdDipWeb, LeaveOfAbsenceType.Id, ValidityBegin, ValidityEnd, assistedFiscalCode,
              partnerUsedDaysNmb, eventDate, ActualRequestDate, Notes);
          // Stored right after the post, so if an attachment fails below, the request is not
          // posted again.
          _storedLeaveOfAbsenceId = leaveOfAbsenceId;

          // Attachments are sent one at a time, and only after the request exists. If one fails,
          // the request is already stored, and a new save sends only the attachments not yet sent.
          foreach (var attachment in AttachmentList.Where(a => !_storedAttachmentIds.Contains(a.Id)))
          {
            await _leaveOfAbsenceService.AddLeaveOfAbsenceAttachmentAsync(attachment.Id, leaveOfAbsenceId, attachment.FileName, attachment.FileContent);
            _storedAttachmentIds.Add(attachment.Id);
          }

          // IsSaveEnabled stays false here because the page is about to close.
          IsLoadingData = false;
          await Navigation.PopModalAsync();
          // Raised only after the modal page is gone, with the same id used for the request and
          // its attachments.
          LeaveOfAbsenceSaved?.Invoke(this, leaveOfAbsenceId);
        }
        catch (Exception progEx)
        {
          IsLoadingData = false;
          IsSaveEnabled = true;
          // Any exception, from validation or from a service call, ends here and shows its message
          // as is.
          await Application.Current.MainPage.DisplayAlert("Attenzione", progEx.Message, "Ok");
        }
      });

    /// <summary>
    /// Closes the page without saving; a request stored by an earlier failed save stays on the
    /// server.
    /// </summary>
    public Command UndoCmd => new Command(
      async () => {
        await Navigation.PopModalAsync();
      });
    
    #endregion
  }
}
