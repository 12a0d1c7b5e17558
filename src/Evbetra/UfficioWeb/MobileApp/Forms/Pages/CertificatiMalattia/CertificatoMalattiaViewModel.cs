/*
 * View model for a modal page that creates one new illness certificate. The constructor prepares a
 * blank record and starts loading the attachment-required setting. The save command checks the
 * protocol number and attachment rule, builds the optional period, sends everything to the
 * certificate service, and then raises CertificatoMalattiaSaved. The attachment list is supplied
 * by the caller and only read here.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.CertificatiMalattia
{
    public class CertificatoMalattiaViewModel : ViewModel
    {
        private CertificatiMalattiaService _certificatiMalattiaService;
        private CertificatoMalattiaModel _certificatoMalattia;
        private bool _periodNotSpecified;

        public EventHandler CertificatoMalattiaSaved { get; set; }

        public CertificatoMalattiaViewModel(ObservableCollection<AttachmentModel> attachmentList)
        {
            AttachmentList = attachmentList;

            _certificatiMalattiaService = Resolver.Resolve<CertificatiMalattiaService>();

            Title = $"{LangRes.New} {LangRes.Certificate}";
            // The record gets a fresh Guid, and both dates start at today. The save later reads
            // ID.Value, which relies on this ID being set.
            CertificatoMalattia = new CertificatoMalattiaModel(Guid.NewGuid(), DateTime.Today, DateTime.Today);
            // The start date can go back three days and up to today, which gives four selectable
            // days in all.
            StartMinimumDate = DateTime.Today.AddDays(-3);
            StartMaximumDate = DateTime.Today;

            // Fire-and-forget: the constructor does not wait, so a save reads the setting again
            // itself rather than skip the attachment check before it arrives.
            InitialLoadCmdAsync.Execute(null);
        }

        public ObservableCollection<AttachmentModel> AttachmentList { get; set; }
        public CertificatoMalattiaModel CertificatoMalattia
        {
            get { return _certificatoMalattia; }
            set { SetProperty(ref _certificatoMalattia, value); }
        }

        public bool PeriodNotSpecified
        {
            get { return _periodNotSpecified; }
            set { SetProperty(ref _periodNotSpecified, value); }
        }

        /// <summary>
        /// Closes the modal page without saving and without raising CertificatoMalattiaSaved.
        /// </summary>
        public Command CancelCmd => new Command(async () => await Navigation.PopModalAsync());

        public string StartDateLblTxt => $"{LangRes.HaveBeenIllSince}:";
        public string EndDateLblTxt => $"{LangRes.ClinicalPrognosisAssignedUntil}:";
        public string ProtocolNoLblTxt => $"{LangRes.Protocol}:*";
        public string NotesLblTxt => $"{LangRes.Notes} {LangRes.PersonalPlural.ToLower()}:";

        public DateTime StartMinimumDate { get; set; }
        public DateTime StartMaximumDate { get; set; }
        public bool IllnessCertificateAttachmentRequired { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command. It runs only once, from the
        /// constructor, and only sets the flag that the save checks.
        /// </summary>
        private Command InitialLoadCmdAsync => new Command(async () => await RunAndHandleExceptionAsync(async () =>
        {
            IllnessCertificateAttachmentRequired = await _certificatiMalattiaService.GetIllnessCertificateAttachmentRequiredSetting();
        }, ""));

        public Command SaveCmdAsync => new Command(async () => await RunAndHandleExceptionAsync(async () =>
        {
            // A null protocol number and a zero protocol number are both rejected. Throwing stops
            // the save before the service is called.
            if (CertificatoMalattia.ProtocolNo.GetValueOrDefault() == 0)
                throw new Exception(string.Format(LangRes.RequiredAttribute, LangRes.Protocol));

            IllnessCertificateAttachmentRequired = await _certificatiMalattiaService.GetIllnessCertificateAttachmentRequiredSetting();
            if (IllnessCertificateAttachmentRequired && !AttachmentList.Any())
                throw new Exception(string.Format(LangRes.RequiredAttribute, LangRes.Attachment));

            DateTime? startDate = null;
            DateTime? endDate = null;
            // When the period is marked as not specified, both dates are sent as null. The model
            // still holds its picked dates, but they are ignored.
            if (!PeriodNotSpecified)
            {
                startDate = CertificatoMalattia.StartDate;
                endDate = CertificatoMalattia.EndDate;
            }

            // Only the first attachment is sent. If the list is empty, the file name and content
            // go to the service as null.
            var attachment = AttachmentList.FirstOrDefault();
            await _certificatiMalattiaService.AddCertificatoMalattia(
                CertificatoMalattia.ID.Value,
                User.IdDipWeb,
                startDate,
                endDate,
                CertificatoMalattia.ProtocolNo,
                CertificatoMalattia.Note,
                attachment?.FileName,
                attachment?.FileContent
                );

            // This runs only if the service call finished without throwing, so listeners hear only
            // of a completed save.
            CertificatoMalattiaSaved?.Invoke(this, EventArgs.Empty);
        }, ""));
    }
}
